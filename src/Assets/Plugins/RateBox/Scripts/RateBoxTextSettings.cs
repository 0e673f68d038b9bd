namespace PaperPlaneTools {
    // Тексты окна оценки; кнопка без текста не показывается
    public class RateBoxTextSettings {
        public string Title { get; set; }
        public string Message { get; set; }
        public string RateButtonTitle { get; set; }
        public string PostponeButtonTitle { get; set; }
        public string RejectButtonTitle { get; set; }
    }
}
