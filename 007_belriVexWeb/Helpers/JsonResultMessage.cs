namespace belriVex.Helpers
{
    /// <summary>
    /// The JSON answer of the screens' actions; success stays true unless an action says otherwise.
    /// </summary>
    public class JsonResultMessage
    {
        public bool success { get; set; } = true;
        public string message { get; set; }
        public object data { get; set; }
        public string url { get; set; }
        public string RequestId { get; set; }
    }
}
