namespace GameDataEditor
{
/// <summary>
/// One dialogue of the Dialogue schema: its text (paragraphs separated by ';'), how DialogueMenu shows it
/// (DIALOGUE_BUBBLE, INFO_BUBBLE or BUNBER_DIALOGUE), the speaker's title, and the charm or item an info
/// bubble names ("none" for neither).
/// </summary>
public class GDEDialogueData : IGDEData
{
    public GDEDialogueData(string key) : base(key) { }

    public string dialogue { get { return getString("dialogue"); } }
    public string dialogueType { get { return getString("dialogueType"); } }
    public string title { get { return getString("title"); } }
    public string charm { get { return getString("charm"); } }
    public string item { get { return getString("item"); } }
}
}
