/*
 * Internal selector for zlib, raw deflate or gzip stream wrapping.
 */
namespace garvoVo.BaseLogic.Compression
{
    internal enum ZlibStreamFlavor {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    };

}
