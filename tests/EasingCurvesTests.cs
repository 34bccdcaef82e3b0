/*
 * Calls every public static easing curve by reflection with time, start 10, change 40 and duration
 * 2, and requires 10 at time 0 and 50 at time 2, within a tolerance.
 */
using System.Reflection;
using Xunit;

public class EasingCurvesTests
{
	[Fact]
	public void EachCurveGoesFromTheStartValueToTheEndValueOverTheDuration()
	{
		MethodInfo[] l_curves = typeof(EasingCurves).GetMethods(BindingFlags.Public | BindingFlags.Static);
		// Adding or removing any public static method on EasingCurves changes this count.
		Assert.Equal(22, l_curves.Length);
		foreach (MethodInfo l_curve in l_curves)
		{
			// The expo curves stop 1/1024 of the change short of their ends.
			float l_tolerance = l_curve.Name.Contains("Expo") ? 40f / 1024 + 1e-4f : 1e-3f;
			float l_start = (float)l_curve.Invoke(null, new object[] { 0f, 10f, 40f, 2f });
			float l_end = (float)l_curve.Invoke(null, new object[] { 2f, 10f, 40f, 2f });
			Assert.True(System.Math.Abs(l_start - 10f) <= l_tolerance, l_curve.Name + " starts at " + l_start);
			Assert.True(System.Math.Abs(l_end - 50f) <= l_tolerance, l_curve.Name + " ends at " + l_end);
		}
	}
}
