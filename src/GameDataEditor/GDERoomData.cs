namespace GameDataEditor
{
/// <summary>
/// One room of the Room schema: its display name and banner sprite path.
/// </summary>
public class GDERoomData : IGDEData
{
    public GDERoomData(string key) : base(key) { }

    public string name { get { return getString("name"); } }
    public string banner { get { return getString("banner"); } }
}
}
