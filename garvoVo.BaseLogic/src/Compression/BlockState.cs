namespace garvoVo.BaseLogic.Compression
{
/// <summary>
/// Deflate reports this state after each block so the caller knows whether to add input, drain
/// output or stop.
/// </summary>
internal enum BlockState
    {
        NeedMore = 0,      // block not completed: need more input or more output
        BlockDone,         // block flush performed
        FinishStarted,     // finish started, need only more output at next deflate
        FinishDone,        // finish done, accept no more input or output
    };
}
