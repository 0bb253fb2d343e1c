global using System;
global using System.Diagnostics.CodeAnalysis;
global using System.Linq.Expressions;
global using JetBrains.Annotations;
global using Newtonsoft.Json;
global using Newtonsoft.Json.Linq;
