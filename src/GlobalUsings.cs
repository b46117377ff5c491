// The delegate and the schema's View are used by files that import namespaces which
// declare the same names; these aliases settle which one the program means.
global using NotificationHandler = SqlBuddy.GUI.Selector.NotificationHandler;
global using View = SqlBuddy.App.DatabaseShema.View;
