namespace Quest.Schema.Common.Scripts.ScriptFormatter.Parts
{
    /// <summary>
    /// A condition added to the WHERE part of a script.
    /// </summary>
    public interface IWhereScriptPart
    {
        string GetScript();
    }
}
