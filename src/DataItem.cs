/*
 * A plain record of three strings; the two tile views' collections hold these objects, and one is
 * the payload moved from view to view.
 */
namespace ListBoxToTileView {
    
    
    public class DataItem {
        
        private string headerField;
        
        private string descriptionField;
        
        private string detailsField;

		/// <summary>
		/// Plain get and set with no change notification, so later edits are not pushed to bound
		/// views.
		/// </summary>
		public string Header {
            get {
                return this.headerField;
            }
            set {
                this.headerField = value;
            }
        }

		public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

		public string Details {
            get {
                return this.detailsField;
            }
            set {
                this.detailsField = value;
            }
        }
    }
}
