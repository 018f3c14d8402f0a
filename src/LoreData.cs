using System.Collections.Generic;
using LitJson;

/// <summary>A codex book ("lore"): pages, each with a title and a body, unlocked one by one (Codex).</summary>
[FactoryAttribute("Tangibles", "lore")]
public class LoreData : TangibleData
{
	public class Page
	{
		public string title = string.Empty;
		public string body = string.Empty;
	}

	public Page[] pages = new Page[0];

	public LoreData(JsonData data) : base(data)
	{
		List<Page> list = new List<Page>();
		if (data.Keys.Contains("pages") && data["pages"] != null && data["pages"].IsArray)
		{
			JsonData array = data["pages"];
			for (int i = 0; i < array.Count; i++)
			{
				Page page = new Page();
				string text;
				if (getString(array[i], "title", out text) && text != null)
					page.title = text;
				if (getString(array[i], "body", out text) && text != null)
					page.body = text;
				list.Add(page);
			}
		}
		pages = list.ToArray();
	}
}
