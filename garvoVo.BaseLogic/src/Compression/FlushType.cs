namespace garvoVo.BaseLogic.Compression
{
/// <summary>Describes how to flush the current deflate operation.</summary>
/// <remarks>The different FlushType values are useful when using a Deflate in a streaming application.</remarks>
public enum FlushType {
        /// <summary>
        /// No flush; output may stay buffered until more input arrives.
        /// </summary>
        None    = 0,
        /// <summary>Partial flush.</summary>
        ///  <remarks>
        ///Z_PARTIAL_FLUSH in zlib This will flush as much output as possible.
        ///</remarks>
        Partial = 1, 
        /// <summary>Sync flush.</summary>
        /// <remarks>
        ///In zlib, this option forces the flush to byte boundary as opposed to bit boundary. 
        ///</remarks>
        Sync    = 2,
        /// <summary>Full flush.</summary>
        /// <remarks>
        /// In zlib, Z_FULL_FLUSH also erases history, so that all input thus far can be decompressed from the flush point.
        /// </remarks>
        Full    = 3,
        /// <summary>Finalize the compression.</summary>
        /// <remarks>We are finished with compressing.  Note that total compression may be bigger than the input!</remarks>
        Finish  = 4
        };    
}
