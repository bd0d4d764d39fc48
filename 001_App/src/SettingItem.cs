/// <summary>
/// Holds a mutable label, value and enabled flag, seeded from Title, Hint and IsDefault; each
/// Get/Set pair reads or overwrites one field directly, with no checks or change notification.
/// </summary>
internal sealed class SettingItem
    {
    private string labelText;
    private string valueText;
    private bool enabled;
    public SettingItem(string Title, string Hint, bool IsDefault)
        {
        labelText = Title;
        valueText = Hint;
        enabled = IsDefault;
        }


    public string GetLabel()
        {
        return labelText;
        }

    public void SetLabel(string value)
        {
        labelText = value;
        }

    public string GetValue()
        {
        return valueText;
        }

    public void SetValue(string value)
        {
        valueText = value;
        }

    public bool GetIsEnabled()
        {
        return enabled;
        }

    public void SetIsEnabled(bool value)
        {
        enabled = value;
        }
    }
