/*
 * Declares property attributes for serialized fields. Four of them carry a greater-than or
 * less-than bound for floats or ints, each with an inclusive flag. Two are markers with no data.
 * Each one only stores the values given to its constructor.
 */
using UnityEngine;

namespace WeldeRo
{
	/// <summary>
	/// Holds a float lower bound and its inclusive flag.
	/// </summary>
	public class GreaterThanFloatAttribute : PropertyAttribute {
        
		public float greaterThanFloat;
		public bool inclusive;
        
		public GreaterThanFloatAttribute(float greaterThanFloat, bool inclusive){
			this.greaterThanFloat = greaterThanFloat;
			this.inclusive = inclusive;
		}
	}

	/// <summary>
	/// Holds an int lower bound and its inclusive flag.
	/// </summary>
	public class GreaterThanIntAttribute : PropertyAttribute {
        
		public int greaterThanInteger;
		public bool inclusive;
        
		public GreaterThanIntAttribute(int greaterThanInteger, bool inclusive){
			this.greaterThanInteger = greaterThanInteger;
			this.inclusive = inclusive;
		}
	}

	/// <summary>
	/// Marker attribute with no fields; its presence on a field is its only data.
	/// </summary>
	public class InvisibleInInspectorAttribute : PropertyAttribute {
        
	}

	/// <summary>
	/// Holds a float upper bound and its inclusive flag.
	/// </summary>
	public class LessThanFloatAttribute : PropertyAttribute{
        
		public float lessThanFloat;
		public bool inclusive;
        
		public LessThanFloatAttribute(float lessThanFloat, bool inclusive){
			this.lessThanFloat = lessThanFloat;
			this.inclusive = inclusive;
		}
	}

	/// <summary>
	/// Holds an int upper bound and its inclusive flag.
	/// </summary>
	public class LessThanIntAttribute : PropertyAttribute{
        
		public int lessThanInteger;
		public bool inclusive;
        
		public LessThanIntAttribute(int lessThanInteger, bool inclusive){
			this.lessThanInteger = lessThanInteger;
			this.inclusive = inclusive;
		}
	}

	/// <summary>
	/// Marker attribute with no fields.
	/// </summary>
	public class ReadOnlyInInspectorAttribute : PropertyAttribute{
        
	}
}
