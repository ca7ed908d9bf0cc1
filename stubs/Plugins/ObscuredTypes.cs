// Stand-in for CodeStage Anti-Cheat Toolkit ObscuredTypes (asset-store plugin): int/float kept in memory XOR-ed with a random key per instance, converting implicitly to and from int/float.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		readonly int key, hidden;

		ObscuredInt(int value)
		{
			key = Random.Shared.Next(int.MinValue, int.MaxValue);
			hidden = value ^ key;
		}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }

		public static implicit operator int(ObscuredInt value) { return value.hidden ^ value.key; }

		public override string ToString() { return ((int)this).ToString(); }
	}

	public struct ObscuredFloat
	{
		readonly int key, hidden;

		ObscuredFloat(float value)
		{
			key = Random.Shared.Next(int.MinValue, int.MaxValue);
			hidden = BitConverter.SingleToInt32Bits(value) ^ key;
		}

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }

		public static implicit operator float(ObscuredFloat value) { return BitConverter.Int32BitsToSingle(value.hidden ^ value.key); }

		public override string ToString() { return ((float)this).ToString(); }
	}
}
