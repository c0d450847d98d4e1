/*
 * Subclass of I2BasePersistentStorage that adds no members or overrides.
 */
using UnityEngine;

namespace I2.Loc
{
	public class I2CustomPersistentStorage : I2BasePersistentStorage
	{
	}
}
