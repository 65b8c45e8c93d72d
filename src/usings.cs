global using EDFA_NET6;
global using System.Diagnostics;
global using System.Globalization;
global using System.Reflection;
