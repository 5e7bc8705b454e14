/*
 * Reads the item a given number of places below the top of a stack without popping it. Depth 0 is
 * the top, because Stack enumerates from top to bottom, and a depth outside the stack throws.
 */
using System;
using System.Collections.Generic;

namespace Universal.Common.Extensions
{
    public static class StackExtensions
    {
        public static T Peek<T>(this Stack<T> stack, int depth)
        {
            if (depth < 0 || depth >= stack.Count)
                throw new InvalidOperationException($"The stack holds {stack.Count} item(s); there is none at depth {depth}.");
            foreach (var item in stack)
                if (depth-- == 0)
                    return item;
            throw new InvalidOperationException();
        }
    }
}
