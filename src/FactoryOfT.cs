/// <summary>Makes the classes registered under one Factory category, by name, as V.</summary>
public class Factory<K, V> where V : class
{
	private readonly string category;

	public Factory(string category)
	{
		this.category = category;
	}

	/// <summary>False (and a null value) when nothing of that name is registered as a V.</summary>
	public bool Create(K name, out V value)
	{
		value = name == null ? null : Factory.Create<V>(category, name.ToString());
		return value != null;
	}

	/// <summary>As Create, handing args (null: none) to the constructor.</summary>
	public bool Create(K name, out V value, object[] args)
	{
		value = name == null ? null : Factory.Create<V>(category, name.ToString(), args ?? new object[0]);
		return value != null;
	}
}
