using System;
using System.Drawing;
using System.Windows.Forms;

namespace DORDANOR.forms.navi.interfaces
{
	/// <summary>
	/// The navigation panel, as a floating form or as a control of the main window.
	/// </summary>
	public interface INaviForm : IDisposable
	{
		NaviHelper.CONFIGS Config { get; set; }
		NaviHelper.TYPE Default { get; set; }
		Point Location { get; set; }
		bool Visible { get; set; }
		void Show();
		void Hide();
		bool Focus();
		void Close();
		void Reconfigure();
		bool KeyPressed(Keys key);
		void SetInRightBottom(Rectangle bounds);
		void SetInBounds(Rectangle rect);
	}

	/// <summary>
	/// A button of the navigation panel.
	/// </summary>
	public interface INaviButton
	{
		bool isDefault { get; set; }
		bool isActive { get; }
		void SwitchTo(NaviHelper.TYPE type, NaviHelper.TYPE def, string description);
	}
}
