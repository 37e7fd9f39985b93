/*
 * Picks a map marker template by the item's runtime type, and returns a new empty DataTemplate for
 * anything that is not an officer, shape or lead marker.
 */
using GarviTec.ViewModels.Maps;
using Xamarin.Forms;

namespace GarviTec.Helper
{
    public class CustomDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate PoliceOfficerTemplate { get; set; }
		public DataTemplate ShapeTemplate { get; set; }
		public DataTemplate LeadTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			DataTemplate dataTemplate = new DataTemplate();
			// Returns null if the matching template property was never set.
			if (item is OfficerMarker)
			{
				dataTemplate = PoliceOfficerTemplate;
			}
			else if (item is ShapeMarker)
			{
				dataTemplate = ShapeTemplate;
			}
			else if (item is LeadMarker)
			{
				dataTemplate = LeadTemplate;
			}
			return dataTemplate;
		}
	}
}
