namespace MySecret
{
	/// <summary>
	/// An int kept XOR-ed with a random key of its own, so the plain value never sits in memory.
	/// </summary>
	public class MyInt
	{
		private static readonly System.Random rand = new System.Random();
		private readonly int key = rand.Next();
		private int masked;

		public MyInt() { masked = key; }

		public int Value
		{
			get { return masked ^ key; }
			set { masked = value ^ key; }
		}
	}

	/// <summary>
	/// A bool kept as a masked int, like MyInt.
	/// </summary>
	public class MyBool
	{
		private readonly MyInt v = new MyInt();

		public bool Value
		{
			get { return v.Value != 0; }
			set { v.Value = value ? 1 : 0; }
		}

		public static implicit operator MyBool(bool b) { return new MyBool { Value = b }; }
	}
}
