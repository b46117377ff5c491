// The delegate is declared in SqlBuddy.GUI.Selector and used throughout; the schema's View
// would otherwise clash with System.Windows.Forms.View.
global using NotificationHandler = SqlBuddy.GUI.Selector.NotificationHandler;
global using View = SqlBuddy.App.DatabaseShema.View;
