/*
 * Bit flags for red, green or blue clipping low or high; OR combines them, so RedLow | BlueHigh is
 * 33.
 */
using System;

namespace DesertPaintCodex.Models;

[Flags]
public enum ClipType {
    None = 0,
    RedLow = 1,
    GreenLow = 2,
    BlueLow = 4,
    RedHigh = 8,
    GreenHigh = 16,
    BlueHigh = 32,
}
