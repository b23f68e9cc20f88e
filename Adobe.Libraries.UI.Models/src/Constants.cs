/*
 * Holds the shared reference time that GameItem compares bookmark times against.
 */
using System;

namespace Adobe.Libraries.UI.Models
{
    public static class Constants
    {
        public static DateTime EPOCH;
    }
}
