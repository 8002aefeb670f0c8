/*
 * Selects whether a stream compresses or decompresses, as zero or one.
 */
namespace garvoVo.BaseLogic.Compression
{
public enum CompressionMode
    {
        Compress   = 0,
        Decompress = 1,
    }
}
