namespace WatermarkDecoder {
    /// <summary>
    /// A watermark message and how many times it was found.
    /// </summary>
    public class FoundWatermark {
        public int Number { get; set; }
        public string Message { get; set; }
    }
}
