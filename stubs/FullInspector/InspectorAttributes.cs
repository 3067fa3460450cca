// Full Inspector stand-in: the inspector attributes the game puts on its members; they only mark, and do nothing.
using System;

namespace FullInspector
{
	public class InspectorCollectionRotorzFlagsAttribute : Attribute
	{
		public bool HideAddButton;
	}

	public class InspectorButtonAttribute : Attribute
	{
	}

	public class InspectorNullableAttribute : Attribute
	{
	}

	public class InspectorDisabledAttribute : Attribute
	{
	}

	public class InspectorHidePrimaryAttribute : Attribute
	{
	}

	public class fiInspectorOnlyAttribute : Attribute
	{
	}

	public class InspectorDropdownNameAttribute : Attribute
	{
		/// <summary>
		/// These constructors drop their argument; Full Inspector's attributes keep it as the
		/// label, category or condition member name.
		/// </summary>
		public InspectorDropdownNameAttribute(string dropdownText)
		{
		}
	}

	public class InspectorShowIfAttribute : Attribute
	{
		public InspectorShowIfAttribute(string conditionalMemberName)
		{
		}
	}

	public class InspectorHideIfAttribute : Attribute
	{
		public InspectorHideIfAttribute(string conditionalMemberName)
		{
		}
	}

	public class InspectorCategoryAttribute : Attribute
	{
		public InspectorCategoryAttribute(string category)
		{
		}
	}

	public class InspectorNameAttribute : Attribute
	{
		public InspectorNameAttribute(string displayName)
		{
		}
	}
}
