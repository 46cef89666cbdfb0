using System.Reflection;

[assembly: AssemblyVersion    ( "2.9.0.0" )]
