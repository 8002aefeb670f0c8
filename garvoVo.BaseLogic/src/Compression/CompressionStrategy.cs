/*
 * Compression strategy values zero to two, with Default as zero.
 */
namespace garvoVo.BaseLogic.Compression
{
/// <summary>Compression Strategy.</summary>
    public enum CompressionStrategy
    {
        Default           = 0,
        Filtered          = 1,
        HuffmanOnly       = 2,
    };
}
