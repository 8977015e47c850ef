using System;
using System.Collections.Generic;

namespace ZALVALIX {
    public static class Array {
        public static void forEach<T>(this IEnumerable<T> items, Action<T> action) {
            foreach (var item in items) action(item);
        }

        public static void forEach<T>(this IEnumerable<T> items, Action<T, int> action) {
            var i = 0;
            foreach (var item in items) action(item, i++);
        }
    }
}
