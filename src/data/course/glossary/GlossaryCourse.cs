
namespace DORDANOR.data.course.glossary
{
	/// <summary>
	/// A SyroTro course - description and index.
	/// </summary>
	public class GlossaryCourse
	{
		/// <summary>
		/// Short course number; guid and name stay null when the parameterless constructor is used.
		/// </summary>
		public short number;
		public string guid, name;

		public GlossaryCourse()
		{
		}

		public GlossaryCourse(short num, string guid, string name)
		{
			this.number = num;
			this.guid = guid;
			this.name = name;
		}
	}
}
