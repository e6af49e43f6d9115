namespace GameDataEditor
{
/// <summary>
/// One loading-screen hint of the Hint schema.
/// </summary>
public class GDEHintData : IGDEData
{
    public GDEHintData(string key) : base(key) { }

    public string hint { get { return getString("hint"); } }
}
}
