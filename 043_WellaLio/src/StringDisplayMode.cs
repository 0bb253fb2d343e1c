/*
 * Selects which part of a string is shown: start, end, or both.
 */
using System.ComponentModel.DataAnnotations;

namespace WellaLio
{
    enum StringDisplayMode
    {
        Start,
        End,
        StartAndEnd
    }
}
