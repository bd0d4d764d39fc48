/// <summary>
/// Reads the machine id from the data the licence-protection module (WinMain.ARM1) answers for a request: the id
/// is the text it answers; no answer (the module refuses) gives no id, and the windows then check nothing.
/// Also named ArmIdFormatter (GlobalUsings.cs), whose callers name the same read Format and idj.
/// </summary>
internal sealed class ArmDataReader
{
    internal string pkj(object data, ARM.IWhichData which, uint seed)
    {
        return data as string ?? string.Empty;
    }

    internal string Format(object data, ARM.IWhichData which, uint seed) => this.pkj(data, which, seed);

    internal string idj(object data, ARM.IWhichData which, uint seed) => this.pkj(data, which, seed);
}
