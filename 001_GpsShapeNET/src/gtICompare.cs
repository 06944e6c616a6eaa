using System.Windows.Forms;
namespace GpsShapeNET
{
	/// <summary>
	/// Base comparer. By default it treats every pair as equal, so a sort leaves the order as it is
	/// and a find returns the first object.
	/// </summary>
	internal class gtICompare
	{
		/// Compares the value of two objects
		public virtual int Compare(gtObject obj1,gtObject obj2)
		{
			return 0;
		}
	}
}
