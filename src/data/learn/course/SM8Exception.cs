/*
 * Exception type that carries only a message passed to Exception.
 */
using System;

namespace DORDANOR.data.learn.course
{
    public class SM8Exception : Exception
    {
        public SM8Exception(string text)
            : base(text)
        {
        }
    }
}
