/*
 * ButtonMode's AlwaysEnabled is 0, the default for any unset field.
 */
namespace AttributesExtension
{
	public enum ButtonMode
	{
		AlwaysEnabled,
		EnabledInPlayMode,
		DisabledInPlayMode
	}
}
