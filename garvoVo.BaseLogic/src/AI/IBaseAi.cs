namespace garvoVo.BaseLogic.AI
{
    /// <summary>
    /// An AI that plays a seat; each game defines the decisions it answers.
    /// </summary>
    public interface IBaseAi
    {
    }
}
