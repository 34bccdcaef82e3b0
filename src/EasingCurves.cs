/*
 * Easing functions that map elapsed time to a value moving from startValue to startValue plus
 * offsetValue over timeToMakeEasing. Each family comes in an in, an out and an in-out form. The
 * branching in-out forms scale time to half the duration and reach exactly half the offset at the
 * midpoint. Inputs are not clamped, so times outside the duration extrapolate, and a zero duration
 * divides by zero.
 */
using UnityEngine;
public class EasingCurves{
	
	// linear is no easing, this means no momentum.
	// it is also not named "easeInLinear" or "easeOutLinear" because there is no discernable easing.
	public static float linearTween(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		// With startValue 10, offset 4 and duration 3, a time of 1.5 gives 12.
		return p_offsetValue * p_elapsedTime / p_timeToMakeEasing + p_startValue;
	}
	
	// Quadratic functions
	
	public static float easeInQuad(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		// Time is normalized to 0..1 first, so halfway gives a quarter of the offset.
		p_elapsedTime /= p_timeToMakeEasing;
		return p_offsetValue * p_elapsedTime * p_elapsedTime + p_startValue;
	}
	
	public static float easeOutQuad(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing;
		// Halfway, 0.5 × (0.5 − 2) is −0.75, and negating it gives 0.75 of the offset.
		return -p_offsetValue * p_elapsedTime * (p_elapsedTime - 2) + p_startValue;
	}
	
	public static float easeInOutQuad(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing / 2;
		// At three quarters of the duration the scaled time is 1.5, so the second branch runs: 0.5
		// × (−1.5) − 1 is −1.75, and times −offset/2 that gives 0.875 of the offset.
		if (p_elapsedTime < 1) {
			return p_offsetValue / 2 * p_elapsedTime * p_elapsedTime + p_startValue;
		}else{
			p_elapsedTime--;
			return -p_offsetValue/2 * (p_elapsedTime * (p_elapsedTime - 2) - 1) + p_startValue;
		}
	}
	
	// Cubic functions
	
	public static float easeInCubic(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		// Halfway gives 0.125 of the offset.
		p_elapsedTime /= p_timeToMakeEasing;
		return p_offsetValue * p_elapsedTime * p_elapsedTime * p_elapsedTime + p_startValue;
	}
	
	public static float easeOutCubic(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing;
		// Shifting time to −1..0 mirrors the cubic, so halfway gives −0.125 + 1, which is 0.875 of
		// the offset.
		p_elapsedTime--;
		return p_offsetValue * (p_elapsedTime * p_elapsedTime * p_elapsedTime + 1) + p_startValue;
	}
	
	public static float easeInOutCubic(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing / 2;
		if( p_elapsedTime < 1 ) {
			return p_offsetValue / 2 * p_elapsedTime * p_elapsedTime * p_elapsedTime + p_startValue;
		}else{
			// The second half shifts the scaled time to −1..0; at the end it is 0, so offset/2 × 2
			// gives the full offset.
			p_elapsedTime -= 2;
			return p_offsetValue / 2 * (p_elapsedTime * p_elapsedTime * p_elapsedTime + 2) + p_startValue;
		}
	}
	
	//Quartic functions
	
	public static float easeInQuart(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		// Halfway gives 0.0625 of the offset.
		p_elapsedTime /= p_timeToMakeEasing;
		return p_offsetValue * p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime + p_startValue;
	}
	
	public static float easeOutQuart(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing;
		p_elapsedTime--;
		// Halfway gives −(0.0625 − 1), which is 0.9375 of the offset.
		return -p_offsetValue * (p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime - 1) + p_startValue;
	}
	
	public static float easeInOutQuart(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing / 2;
		if (p_elapsedTime < 1) {
			return p_offsetValue / 2 * p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime + p_startValue;
		}else{
			p_elapsedTime -= 2;
			return -p_offsetValue / 2 * (p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime - 2) + p_startValue;
		}
	}
	
	// Quintic functions
	
	public static float easeInQuint(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing;
		// Halfway gives 0.03125 of the offset.
		return p_offsetValue * p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime + p_startValue;
	}
	
	public static float easeOutQuint(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing;
		p_elapsedTime--;
		// Halfway gives −0.03125 + 1, which is 0.96875 of the offset.
		return p_offsetValue * (p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime + 1) + p_startValue;
	}
	
	public static float easeInOutQuint(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing / 2;
		if (p_elapsedTime < 1) {
			return p_offsetValue / 2 * p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime + p_startValue;
		}else{
			p_elapsedTime -= 2;
			return p_offsetValue / 2 * (p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime * p_elapsedTime + 2) + p_startValue;
		}
	}
	
	// Sinusoidal functions
	
	public static float easeInSine(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		// The cosine falls from 1 to 0 over this quarter turn, so the result runs from startValue
		// to startValue plus offset.
		return -p_offsetValue * Mathf.Cos(p_elapsedTime / p_timeToMakeEasing * (Mathf.PI/2)) + p_offsetValue + p_startValue;
	}
	
	public static float easeOutSine(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		return p_offsetValue * Mathf.Sin(p_elapsedTime / p_timeToMakeEasing * (Mathf.PI/2)) + p_startValue;
	}
	public static float easeInOutSine(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		// Halfway, the cosine of π/2 is 0, which gives exactly half the offset.
		return -p_offsetValue / 2 * (Mathf.Cos(Mathf.PI * p_elapsedTime/p_timeToMakeEasing) - 1) + p_startValue;
	}
	
	// Exponential functions
	
	public static float easeInExpo (float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		// At time 0 this gives 2^−10, so the result starts 1/1024 of the offset above startValue;
		// at the full duration it reaches the whole offset.
		return p_offsetValue * Mathf.Pow( 2, 10 * ( p_elapsedTime / p_timeToMakeEasing - 1 ) ) + p_startValue;
	}
	
	public static float easeOutExpo(float p_elapsedTime, float p_startValue,float p_offsetValue,float p_timeToMakeEasing) {
		// At the full duration this reaches 1 − 1/1024 of the offset.
		return p_offsetValue * (-Mathf.Pow(2, -10 * p_elapsedTime / p_timeToMakeEasing) + 1) + p_startValue;
	}
	
	public static float easeInOutExpo(float p_elapsedTime, float p_startValue,float p_offsetValue,float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing / 2;
		if (p_elapsedTime < 1) return p_offsetValue / 2 * Mathf.Pow( 2, 10 * (p_elapsedTime - 1) ) + p_startValue;
		// At the midpoint the scaled time becomes 0 here, so offset/2 × (−1 + 2) gives half the
		// offset.
		p_elapsedTime--;
		return p_offsetValue / 2 * (-Mathf.Pow( 2, -10 * p_elapsedTime) + 2 ) + p_startValue;
	}
	
	// Circular functions
	
	public static float easeInCirc(float p_elapsedTime, float p_startValue, float p_offsetValue, float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing;
		// A normalized time beyond ±1 makes the square root argument negative and the result NaN;
		// halfway gives about 0.134 of the offset.
		return -p_offsetValue * (Mathf.Sqrt(1 - p_elapsedTime * p_elapsedTime) - 1) + p_startValue;
	}
	
	public static float easeOutCirc(float p_elapsedTime, float p_startValue, float p_offsetValue,float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing;
		p_elapsedTime--;
		// Halfway the shifted time is −0.5, so √0.75 gives about 0.866 of the offset.
		return p_offsetValue * Mathf.Sqrt(1 - p_elapsedTime * p_elapsedTime) + p_startValue;
	}	
	
	public static float easeInOutCirc(float p_elapsedTime, float p_startValue,float p_offsetValue,float p_timeToMakeEasing) {
		p_elapsedTime /= p_timeToMakeEasing / 2;
		if (p_elapsedTime < 1) {
			return -p_offsetValue / 2 * (Mathf.Sqrt(1 - p_elapsedTime * p_elapsedTime) - 1) + p_startValue;
		}	
		// The second half shifts the scaled time to −1..0, so the end gives offset/2 × (1 + 1),
		// the full offset.
		p_elapsedTime -= 2;
		return p_offsetValue / 2 * (Mathf.Sqrt(1 - p_elapsedTime * p_elapsedTime) + 1) + p_startValue;
	}
}
