/// <summary>The kind of value a predefined event stage field holds (PEStageFieldAttribute).</summary>
public enum PredefinedEventFieldType
{
	StringField,
	IntField,
	FloatField
}
