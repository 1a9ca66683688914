/*
 * Flag set of font styles: Bold and Italic combine, and Regular means neither.
 */
using System;

namespace AK;

[Flags]
public enum FontStyle
{
    Regular = 0,
    Bold = 0x1,
    Italic = 0x2
}
