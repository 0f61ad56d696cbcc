/*
 * Declares two marker attributes: ButtonAttribute for methods, with an optional name and
 * ButtonMode, and LayoutAttribute for fields, which carries no data. Code that uses them has to
 * read them through reflection.
 */
namespace AttributesExtension
{
	using System;

	[AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
	public sealed class ButtonAttribute : System.Attribute
	{
		private string name;

		private ButtonMode mode;

		/// <summary>
		/// Constructors that omit an argument leave name null or mode at its default value.
		/// </summary>
		public ButtonAttribute() { }

		public ButtonAttribute(string name)
		{
			this.name = name;
		}

		public ButtonAttribute(string name, ButtonMode mode)
		{
			this.name = name;
			this.mode = mode;
		}

		public ButtonAttribute(ButtonMode mode)
		{
			this.mode = mode;
		}

		public string Name
		{
			get { return name; }
		}

		public ButtonMode Mode
		{
			get { return mode; }
		}


	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class LayoutAttribute : System.Attribute
	{
	}
}
