namespace garvoVo.BaseLogic.AI
{
    /// <summary>
    /// A move an AI may make: ActionIdentifier names the request, Arguments holds its values in
    /// the order the request takes them, and Value ranks the move, higher first.
    /// </summary>
    public class AIActionHolder
    {
        public string ActionIdentifier { get; set; }

        public object Arguments { get; set; }

        public int Value { get; set; }
    }
}
