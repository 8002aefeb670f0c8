using System;

namespace garvoVo.BaseLogic.Generation
{
    /// <summary>
    /// Marks an action type that no completion reply answers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NoCompleteAttribute : Attribute
    {
    }
}
