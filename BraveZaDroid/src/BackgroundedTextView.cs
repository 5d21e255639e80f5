using System;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace BraveZa.Droid
{
	public class BackgroundedTextView : LinearLayout
	{
		string text = null;
		
		public BackgroundedTextView (Context context) : base (context)
		{			
			Initialize ();
		}

		public BackgroundedTextView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize ();
		}

		public string Text {
			get {
				return text;
			}
			set {
				if (value != null) {
					text = value.Trim ();
				} else {
					text = null;
				}
				
				UpdateLayout ();
			}
			
		}

		void Initialize ()
		{
			this.Orientation = Orientation.Vertical;
		}

		void UpdateLayout ()
		{
			// Remove all the children
			this.RemoveAllViews ();
			
			// If we don't have an exact width, wait until we get one
			if (this.Width == 0 || String.IsNullOrEmpty (this.text)) {
				// Children are already removed, so empty text leaves the view blank.
				return;
			}

			int lastLineStartIndex = 0;
			int nextLineStartIndex = 0;
			int nextWordStartIndex = 0;
			// Only the first line uses the First layout; later lines get the plain one.
			var lineLayout = (LinearLayout)Inflate (this.Context, Resource.Layout.BackgroundedTextView_Top, null);
			var lineTextView = (TextView)lineLayout.FindViewById (Resource.Id.myTextView);
			
			// Build up our lines, one by one
			while (nextLineStartIndex < this.text.Length) {
				// Work out the next string to try - at most, the whole string, or at least, the next word
				nextWordStartIndex = this.text.IndexOfAny (new char[] {' '}, nextLineStartIndex);
				if (nextWordStartIndex < 0) {
					nextWordStartIndex = this.text.Length;
				}

				// See how long that pretend line is		
				var stringToTry = this.text.Substring (lastLineStartIndex, nextWordStartIndex - lastLineStartIndex);
				lineTextView.Text = stringToTry;

				// Lines must stay 50 pixels narrower than the view.
				if (lineTextView.Paint.MeasureText (this.text, lastLineStartIndex, nextWordStartIndex) > this.Width - 50) {
					// Nothing fits yet, so this word alone is wider than the view; it becomes its
					// own line anyway, otherwise the loop would retry the same word forever.
					if (nextLineStartIndex == lastLineStartIndex) {
						// We've exceeded max width - so just leave it
						nextLineStartIndex = nextWordStartIndex + 1;
						continue;
					} 
					
					lineTextView.Text = this.text.Substring (lastLineStartIndex, nextLineStartIndex - lastLineStartIndex - 1);
					this.AddView (lineLayout);
										
					lastLineStartIndex = nextLineStartIndex;
					lineLayout = (LinearLayout)Inflate (this.Context, Resource.Layout.BackgroundedTextView, null);
					lineTextView = (TextView)lineLayout.FindViewById (Resource.Id.myTextView);
					
				} else {
					// The +1 skips the space, so the next candidate line starts at the following
					// word.
					nextLineStartIndex = nextWordStartIndex + 1;
				}

			}

			// Whatever text is left always becomes the last line.
			lineTextView.Text = this.text.Substring (lastLineStartIndex);
			this.AddView (lineLayout);

		}

		protected override void OnSizeChanged (int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged (w, h, oldw, oldh);
			// Width changed
			if (w != oldw) {
				this.UpdateLayout ();
			}
			
		}

	}
	
}
