/*
 * Internal choice among store, fast and slow deflate handling.
 */
namespace garvoVo.BaseLogic.Compression
{
internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow 
    };
}
