/// <summary>
/// Shapes beyond the engine's PrimitiveType; Primitives.Create makes none of them yet.
/// </summary>
public enum PrimitiveTypeExtended
{
}
