namespace clicktoapp
{
    /**
     * The content that the actions act on: the text the user selected.
    **/
    public class ActionContent
    {
        public string Text { get; set; }
    }
}
