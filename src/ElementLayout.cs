using System.Collections.Generic;

/// <summary>
/// Builds a tooltip or info panel element by element; GetInfoObject hands the UI page the
/// elements in the order they were added.
/// </summary>
public class ElementLayout
{
	readonly List<ElementLayoutInfo.Element> elements = new List<ElementLayoutInfo.Element>();

	public void AddParagraph(string text, string style)
	{
		elements.Add(new ElementLayoutInfo.Element { type = "paragraph", text = text, style = style });
	}

	public void AddTitle(string text)
	{
		elements.Add(new ElementLayoutInfo.Element { type = "title", text = text });
	}

	public void AddAttribute(string name, string value, string style)
	{
		elements.Add(new ElementLayoutInfo.Element { type = "attribute", name = name, value = value, style = style });
	}

	/// <summary>
	/// The item's name as a title, with its icon when addIcon is set, and its charges ("Name x5")
	/// when showCharges is set and the stack holds more than one.
	/// </summary>
	public void AddItemTitle(Item item, bool addIcon, bool showCharges)
	{
		if (item == null)
			return;
		TangibleData data = item.getTangibleData();
		string text = item.Name;
		if (showCharges && item.Charges > 1)
			text += " x" + item.Charges;
		elements.Add(new ElementLayoutInfo.Element {
			type = "itemTitle",
			text = text,
			icon = (addIcon && data != null) ? data.icon : null
		});
	}

	/// <summary>
	/// Replaces the text and style of the last item title; adds a title at the top when there is
	/// none.
	/// </summary>
	public void OverrideItemTitle(string text, string style)
	{
		for (int i = elements.Count - 1; i >= 0; i--)
		{
			if (elements[i].type == "itemTitle")
			{
				elements[i].text = text;
				elements[i].style = style;
				return;
			}
		}
		elements.Insert(0, new ElementLayoutInfo.Element { type = "itemTitle", text = text, style = style });
	}

	public void AddLineBreak()
	{
		elements.Add(new ElementLayoutInfo.Element { type = "lineBreak" });
	}

	public ElementLayoutInfo GetInfoObject()
	{
		return new ElementLayoutInfo { elements = elements.ToArray() };
	}
}
