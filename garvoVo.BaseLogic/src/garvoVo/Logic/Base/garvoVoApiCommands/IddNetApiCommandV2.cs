/*
 * Pairs an HTTP verb, GET, POST or PUT, with a command string.
 */
namespace garvoVo.Logic.Base.garvoVoApiCommands {

    public enum HttpVerb {
        GET = 0, POST = 1, PUT = 2
    }

    public interface IddNetApiCommandV2 {
        HttpVerb HttpVerb { get; }
        string Command { get; }
    }
}
