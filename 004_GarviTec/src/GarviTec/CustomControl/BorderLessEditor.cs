/*
 * Editor that re-measures itself on every text change and caps its requested height at MaxHeight
 * when that value is positive, so it grows with its text up to a limit.
 */
using Xamarin.Forms.Internals;
using Xamarin.Forms;

namespace GarviTec.CustomControl
{
	[Preserve(AllMembers = true)]
	public class BorderlessEditor : Editor
	{
		/// <summary>
		/// The default of 0 means no cap; any value above zero becomes the height ceiling in
		/// OnMeasure.
		/// </summary>
		public static readonly BindableProperty MaxHeightProperty = BindableProperty.Create(
			propertyName: "MaxHeight",
			returnType: typeof(int),
			declaringType: typeof(BorderlessEditor),
			defaultValue: 0,
			defaultBindingMode: BindingMode.OneWay);
        public int MaxHeight
        {
            get { return (int)GetValue (MaxHeightProperty); }
            set { SetValue (MaxHeightProperty, value); }
        }
      
        public BorderlessEditor()
        {
            TextChanged += ExtendableEditor_TextChanged; 
        }
  
        void ExtendableEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Makes the layout call OnMeasure again, so the cap is applied to the height of the
            // new text.
            InvalidateMeasure();
        }
  
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var result = base.OnMeasure(widthConstraint, heightConstraint);
  
            var height = result.Request.Height;
             
            // Example: if the base measure asks for 240 and MaxHeight is 150, the request becomes
            // 150; with MaxHeight 0, 240 passes through. Width is never changed.
            if (MaxHeight > 0 && result.Request.Height > MaxHeight)
            {
                height = MaxHeight;  
            }

            return new SizeRequest(new Size(result.Request.Width, height)); 
        }
    } 
}
