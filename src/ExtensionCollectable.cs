/*
 * Fills every slot with a new provider result, returning the array.
 */
using System;

public static class ExtensionCollectable
{
	public static T[] Populate<T>(this T[] array, Func<T> provider)
	{
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = provider();
		}

		return array;
	}
}
