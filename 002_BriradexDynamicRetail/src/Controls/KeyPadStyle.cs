using System.Windows.Controls;
using System.Timers;
using System.Windows.Media.Animation;
namespace Briradex.DynamicRetail.Controls
{
	/// <summary>
	/// Defines all available KeyPad styles
	/// </summary>
	public enum KeyPadStyle
	{
		/// <summary>
		/// Underlying values run from 0 to 3 in declaration order.
		/// </summary>
		Standard,
		Password,
		DoubleZero,
		TripleZero
	}
}
