/*
 * Formats a list like the array version. With lineBreakedElement, each entry and the closing brace
 * start a new line, and the entries are indented.
 */
using System;
using System.Collections.Generic;

namespace Melmera {
    public static class ListExtensions {
        public static String ToStringFull<T>(this List<T> list, bool lineBreakedElement = false) {
            string r = "";
            for(int i = 0, imax = list.Count; i < imax; ++i) {
                // A null element prints as nothing, because string concatenation turns null into
                // empty text.
                r += (lineBreakedElement ? "\n   [" : " [") + i + "]" + list[i] + ",";
            }
            return "{" + r.TrimEnd(new char[]{','}) + (lineBreakedElement? "\n" : " ") + "}";
        }
    }
}
