/*
 * Six modes a custom game's timeout handling can select, including NotYetDefined.
 */
namespace garvoVo.BaseLogic.Social {
    public enum CustomGameTimeoutMode {Win, AI, Skip, NotYetDefined, DropOutAsAI, EveryBodyLooses}
}
