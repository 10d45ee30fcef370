global using CommunityToolkit.Mvvm.ComponentModel;
global using CommunityToolkit.Mvvm.Input;
global using MiriRo.Helpers;
global using MiriRo.Controllers;
global using MiriRo.Resources.LanguageResource;
global using MiriRo.Views;
global using MiriRo.Messages;
