/*
 * Gives the current UTC time through one static call.
 */
using System;

namespace App.Recording
{
    public static class Clock
    {
        public static DateTimeOffset UtcNow() => DateTimeOffset.UtcNow;
    }
}
