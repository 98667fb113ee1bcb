namespace belriVex.Helpers
{
    /// <summary>
    /// What the screens post: JSON strings of the form's header, its detail rows and extra fields,
    /// and EditAction "1" for a new record or "2" for an edit.
    /// </summary>
    public class JsonHeader
    {
        public string EditAction { get; set; }
        public string Header { get; set; }
        public string Detail { get; set; }
        public string Row { get; set; }
        public string Form { get; set; }
    }
}
