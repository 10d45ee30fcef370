/*
 * Syncfusion popup that takes a title and message from its constructor and makes itself the
 * binding context so its markup can read them.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

using Syncfusion.Maui.Popup;

namespace MiriRo.Views;

public partial class PopUpPage : SfPopup
{
	public string Title { get; set; }
	public string PopupMessage { get; set; }

	public PopUpPage(string title = "", string content = "")
	{
		Title = title;
		PopupMessage = content;
		BindingContext = this;

		InitializeComponent();
	}
}
