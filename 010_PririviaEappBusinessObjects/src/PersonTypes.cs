/*
 * PersonTypes gives each person a distinct power of two, so several can be OR-ed into one int and
 * read back by bit. The second namespace adds enums for leap, mode and stratum with default
 * ordinals.
 */
namespace Pririvia.Eapp.BusinessObjects
{
	public enum PersonTypes
	{
		None = 0,
		Primary = 0x1,
		Spouse = 0x2,
		/// <summary>
		/// Child is bit 4, apart from the numbered Child1 to Child9 bits.
		/// </summary>
		Child = 4,
		Child1 = 0x8,
		Child2 = 0x10,
		Child3 = 0x20,
		Child4 = 0x40,
		Child5 = 0x80,
		Child6 = 0x100,
		Child7 = 0x200,
		Child8 = 0x400,
		Child9 = 0x800
	};

}
namespace Pririvia.Eapp.BusinessObjects
{
	public enum _LeapIndicator 
	{ 
		NoWarning, 
		LastMinute61, 
		LastMinute59,
		Alarm 
	};

	public enum _Mode
	{
		SymmetricActive,	// 0
		SymmetricPassive,	// 1 (prl)
		Client,				// 2 (cli)
		Server,				// 3 (srv)
		Broadcast,			// 4 (bc)
		Unknown				// 5
	};

	public enum _Stratum
	{
		Unspecified,    //0
		PrimaryReference,    //1
		SecondaryReference,  //2
		Reserved    //3
	};


}
