/*
 * Options handed to RateBox. The iOS review flag is off unless set.
 */
using UnityEngine;

namespace PaperPlaneTools {
     public class RateBoxSettings {
            public RateBoxSettings() {
                UseIOSReview = false;
            }

            public bool UseIOSReview { get; set; }

        }
}
