/*
 * Holds the rating box display conditions; RequireInternetConnection starts as true.
 */
namespace PaperPlaneTools {
    // Условия показа окна оценки
    public class RateBoxConditions {
        public RateBoxConditions() {
            RequireInternetConnection = true;
        }

        public bool RequireInternetConnection { get; set; }
    }
}
