
/*
 * Defines the form status values and two interfaces: a draggable object that describes itself,
 * clones itself and raises change events, and an internal string ID.
 */
namespace Pririvia.Eapp.BusinessObjects
{
	public enum FormStatusEnumeration
	{
		NotViewed,
		Normal,
		Locked,
		Signed,
		Generated
	};

	public interface IDragDrop
	{
		string ObjectDescription
		{
			get;
		}

		IDragDrop NewObject();
		event ObjectChangedHandler ObjectChanged;
		event System.EventHandler ObjectDescriptionChanged;
	}

	internal interface IEappBusinessObject
	{
		string ObjectID
		{
			get;
			set;
		}
	}
}
