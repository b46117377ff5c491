// xunit's Assert, not the program's SqlBuddy.App.Assert, in every test file.
global using Assert = Xunit.Assert;
// The shared test support (TestSupport.cs): LogIn, Sql, When, Open, Find, Field, Click...
global using static SqlBuddy.Tests.TestSupport;
global using System;
global using System.IO;
global using System.Linq;
global using System.Windows.Forms;
global using SqlBuddy.App;
global using SqlBuddy.App.Commands;
global using SqlBuddy.GUI;
global using Xunit;
