using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace App.Views
{
    /// <summary>
    /// Represents the <see cref="StartupWindow"></see> type.
    /// </summary>
    public sealed class StartupWindow : Window, System.Windows.Markup.IComponentConnector
    {
        private bool contentLoaded;

        /// <summary>
        /// Initializes a new instance of the <see cref="StartupWindow"></see>
        /// class.
        /// </summary>
        public StartupWindow()
        {
            InitializeComponent();
        }

        /// <summary>InitializeComponent</summary>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (contentLoaded)
                return;
            contentLoaded = true;
            var u = new Uri(StringDecoder.GetCachedString(-421392221), UriKind.Relative);
            Application.LoadComponent(this, u);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId,
            object target)
        {
            contentLoaded = true;
        }
    }
}
