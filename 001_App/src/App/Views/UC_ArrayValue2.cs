namespace App.Views
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Baml2006;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using DaDB.UI;
    using System.ComponentModel;
    using PrilaFens;
    using Fluent;
    using System.Linq;

        /// <summary>
        /// Interaction logic for UC_ArrayValue.xaml
        /// </summary>
        public sealed class UC_ArrayValue2 : System.Windows.Controls.UserControl, IComponentConnector
        {
            private bool isSelectedItemExternallySet;

            internal System.Windows.Controls.TextBox TextValue0;

            internal System.Windows.Controls.TextBox TextValue3;

            internal System.Windows.Controls.TextBox TextValue1;

            internal System.Windows.Controls.TextBox TextValue4;

            internal System.Windows.Controls.TextBox TextValue2;

            internal System.Windows.Controls.TextBox TextValue5;

            internal System.Windows.Controls.TextBox TextValue6;

            internal System.Windows.Controls.TextBox TextValue7;

            private bool _contentLoaded;

            public UC_ArrayValue2()
            {
                this.InitializeComponent();
                this.SelectedItemChanged += new PropertyChangedEventHandler(this.OnSelectedItemChanged);
            }

            public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(ArrayValue), typeof(UC_ArrayValue2), new FrameworkPropertyMetadata(null, SelectedItemValueChanged) {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            public bool GetSelectedItemExternallySet()
            {
                return this.isSelectedItemExternallySet;
            }

            public void SetSelectedItemExternallySet(bool value)
            {
                this.isSelectedItemExternallySet = value;
            }

            public event PropertyChangedEventHandler SelectedItemChanged;

            private void OnSelectedItemChanged(object sender, PropertyChangedEventArgs e)
            {
                var value = this.SelectedItem;
                if (value != null)
                {
                    this.TextValue0.Text = ((double?)value.GetValues()[0]).HasValue & ((double?)value.GetValues()[0] > 0) ? value.GetValues()[0].ToString() : null;
                    this.TextValue1.Text = ((double?)value.GetValues()[1]).HasValue & ((double?)value.GetValues()[1] > 0) ? value.GetValues()[1].ToString() : null;
                    this.TextValue2.Text = ((double?)value.GetValues()[2]).HasValue & ((double?)value.GetValues()[2] > 0) ? value.GetValues()[2].ToString() : null;
                    this.TextValue3.Text = ((double?)value.GetValues()[3]).HasValue & ((double?)value.GetValues()[3] > 0) ? value.GetValues()[3].ToString() : null;
                    this.TextValue4.Text = ((double?)value.GetValues()[4]).HasValue & ((double?)value.GetValues()[4] > 0) ? value.GetValues()[4].ToString() : null;
                    this.TextValue5.Text = ((double?)value.GetValues()[5]).HasValue & ((double?)value.GetValues()[5] > 0) ? value.GetValues()[5].ToString() : null;
                    this.TextValue6.Text = ((double?)value.GetValues()[6]).HasValue & ((double?)value.GetValues()[6] > 0) ? value.GetValues()[6].ToString() : null;
                    this.TextValue7.Text = ((double?)value.GetValues()[7]).HasValue & ((double?)value.GetValues()[7] > 0) ? value.GetValues()[7].ToString() : null;
                }
            }

            public ArrayValue SelectedItem
        {
                get { return (ArrayValue)GetValue(SelectedItemProperty); }
            set
            {
                if (value != null)
                {
                    var vr = value;
                    this.TextValue0.Text = vr.GetValues()[0] != null ? vr.GetValues()[0].ToString() : null;
                    this.TextValue1.Text = vr.GetValues()[1] != null ? vr.GetValues()[1].ToString() : null;
                    this.TextValue2.Text = vr.GetValues()[2] != null ? vr.GetValues()[2].ToString() : null;
                    this.TextValue3.Text = vr.GetValues()[3] != null ? vr.GetValues()[3].ToString() : null;
                    this.TextValue4.Text = vr.GetValues()[4] != null ? vr.GetValues()[4].ToString() : null;
                    this.TextValue5.Text = vr.GetValues()[5] != null ? vr.GetValues()[5].ToString() : null;
                    this.TextValue6.Text = vr.GetValues()[6] != null ? vr.GetValues()[6].ToString() : null;
                    this.TextValue7.Text = vr.GetValues()[7] != null ? vr.GetValues()[7].ToString() : null;

                    SetValue(SelectedItemProperty, value);
                }
                else
                {
                    SetValue(SelectedItemProperty, value);
                }
            }
        }

        private static void SelectedItemValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as UC_ArrayValue2;
            if (control.SelectedItemChanged != null)
            {
                control.SelectedItemChanged(control, new PropertyChangedEventArgs("SelectedItem"));
            }
        }

        private object ParseValue(string val)
        {
            double dVal;
            if (double.TryParse(val, out dVal))
            {
                if (dVal >= 0)
                {
                    return dVal;
                }
            }

            return null;
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (!IsKeyboardFocusWithin)
            {
                this.SelectedItem = new ArrayValue(new object[] { this.ParseValue(this.TextValue0.Text), this.ParseValue(this.TextValue1.Text), this.ParseValue(this.TextValue2.Text), this.ParseValue(this.TextValue3.Text),
                               this.ParseValue(this.TextValue4.Text), this.ParseValue(this.TextValue5.Text), this.ParseValue(this.TextValue6.Text), this.ParseValue(this.TextValue7.Text) });
            }
        }

        #region Lookup
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;

            Uri resourceLocator = new Uri("/PrilaFens;component/ui/windows/uc_arrayvalue.xaml (2)", UriKind.Relative);

            Application.LoadComponent(this, resourceLocator);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:

                    ((UC_ArrayValue2)(target)).LostFocus += new RoutedEventHandler(this.OnLostFocus);

                    return;
                case 2:
                    this.TextValue0 = (System.Windows.Controls.TextBox)target;
                    return;
                case 3:
                    this.TextValue3 = (System.Windows.Controls.TextBox)target;
                    return;
                case 4:
                    this.TextValue1 = (System.Windows.Controls.TextBox)target;
                    return;
                case 5:
                    this.TextValue4 = (System.Windows.Controls.TextBox)target;
                    return;
                case 6:
                    this.TextValue2 = (System.Windows.Controls.TextBox)target;
                    return;
                case 7:
                    this.TextValue5 = (System.Windows.Controls.TextBox)target;
                    return;
                case 8:
                    this.TextValue6 = (System.Windows.Controls.TextBox)target;
                    return;
                case 9:
                    this.TextValue7 = (System.Windows.Controls.TextBox)target;
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }
        #endregion
    }
}
