/*
 * Formats an array as index and value pairs. An array holding 5 and 7 becomes "{ [0]5, [1]7 }",
 * and an empty array gives "{ }".
 */
using System;

namespace Melmera {
    public static class ArrayExtensions {
        public static String ToStringFull(this Array array, bool lineBreakedElement = false) {
            string r = "";
            for(int i = 0, imax = array.Length; i < imax; ++i){
                // A null element throws here, because ToString is called on it.
                r += (lineBreakedElement? "\n   [" : " [") + i + "]" + array.GetValue(i).ToString() + ",";
            }
            return "{" + r.TrimEnd(new char[]{','}) + (lineBreakedElement? "\n" : " ") + "}";
        }
    }
}
