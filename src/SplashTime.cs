/*
 * Holds one batch of sizes, storing the given list itself.
 */
using System.Collections.Generic;

namespace DorlaRia {
    public class SplashTime {
        public readonly List<int> Sizes;

        public SplashTime(List<int> sizes) {
            Sizes   = sizes;
        }

    }
}
