/*
 * An angle held as plain degrees. The operators keep the raw sum or difference, and only To360
 * brings it into range, in place. Because Angle is a struct, To360 on a copy changes only that
 * copy. The converter lets a property grid show and edit it as an invariant-culture number.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Torrimex.Navsuite.Geo
{
	/// <summary>
	/// An angle in degrees.
	/// </summary>
	[TypeConverter(typeof(AngleConverter))]
	public struct Angle
	{
		private double _Deg;

		public Angle(double deg)
		{
			_Deg = deg;
		}

		public static Angle Deg(double deg)
		{
			return new Angle(deg);
		}

		public double InDeg
		{
			get { return _Deg; }
		}

		/// <summary>
		/// Brings this angle into [0,360).
		/// </summary>
		public void To360()
		{
			// % keeps the sign of the dividend, so -30 stays -30 here and becomes 330 below.
			_Deg %= 360.0;
			if (_Deg < 0)
				_Deg += 360.0;
			// A tiny negative such as -1e-15 plus 360 rounds to exactly 360.0 in a double, so it
			// is set to 0.
			if (_Deg >= 360.0)
				_Deg = 0;
		}

		public static Angle operator +(Angle a, Angle b)
		{
			return new Angle(a._Deg + b._Deg);
		}

		public static Angle operator -(Angle a, Angle b)
		{
			return new Angle(a._Deg - b._Deg);
		}

		public static Angle operator -(Angle a)
		{
			return new Angle(-a._Deg);
		}

		public override string ToString()
		{
			return _Deg.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Edits an Angle as a string of degrees in the invariant culture.
	/// </summary>
	public class AngleConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;
			// "12.5" becomes 12.5°, and text that is not a number throws from double.Parse.
			return s != null ? Angle.Deg(double.Parse(s, CultureInfo.InvariantCulture)) : base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return destinationType == typeof(string) && value is Angle ? value.ToString() : base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
