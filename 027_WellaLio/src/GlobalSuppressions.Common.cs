using System.Diagnostics.CodeAnalysis;

[assembly: SuppressMessage("Style", "IDE0062:Make local function static", Justification = "Major performance degradation observed in most cases where this rule is applied.", Scope = "module")]
[assembly: SuppressMessage("Style", "CA1508:Avoid dead conditional code", Justification = "False positives", Scope = "module")]
