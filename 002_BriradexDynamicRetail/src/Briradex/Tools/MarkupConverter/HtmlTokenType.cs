namespace Briradex.Tools.MarkupConverter
{
	/// <summary>
	/// Token kinds for HTML scanning; EOF marks that no input remains.
	/// </summary>
	internal enum HtmlTokenType
	{
		OpeningTagStart,
		ClosingTagStart,
		TagEnd,
		EmptyTagEnd,
		EqualSign,
		Name,
		Atom,
		Text,
		Comment,
		EOF,
	}
}
