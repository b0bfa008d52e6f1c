using System;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Controls;
namespace Briradex.DynamicRetail.Controls
{
	/// <summary>
	/// Defines all enabled DialogResult
	/// </summary>
	[Flags]
	public enum DialogResult
	{
		/// <summary>
		/// Ok button was pressed
		/// </summary>
		Ok = 1,
		/// <summary>
		/// Cancel button was pressed
		/// </summary>
		Cancel = 2
	}
}
namespace Briradex.DynamicRetail.Controls
{
	/// <summary>
	/// Defines all possible states of a Shadow
	/// </summary>
	public enum KeyboardVisibility
	{
		/// <summary>
		/// Shadow is not visible
		/// </summary>
		None,
		/// <summary>
		/// Only the numeric keypad buttons are visible
		/// </summary>
		NumKeyPad,
		/// <summary>
		/// Whole KeyPad is visible
		/// </summary>
		KeyBoard
	}
}
