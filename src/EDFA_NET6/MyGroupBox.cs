/*
 * A GroupBox that draws its own frame in BorderColor, with the caption in ForeColor set into the
 * top edge, so the frame shows on the window's dark background.
 */
namespace EDFA_NET6
{
    public class MyGroupBox : GroupBox
    {
        private Color _borderColor = Color.Black;

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        /// <summary>
        /// The top edge runs through the middle of the caption and is left open where the caption
        /// stands.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Size textSize = TextRenderer.MeasureText(Text, Font);
            int top = textSize.Height / 2;
            int right = Width - 1;
            int bottom = Height - 1;
            using (Pen pen = new Pen(_borderColor))
            {
                e.Graphics.DrawLine(pen, 0, top, 0, bottom);
                e.Graphics.DrawLine(pen, 0, bottom, right, bottom);
                e.Graphics.DrawLine(pen, right, top, right, bottom);
                e.Graphics.DrawLine(pen, 0, top, 6, top);
                e.Graphics.DrawLine(pen, Math.Min(8 + textSize.Width, right), top, right, top);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(7, 0), ForeColor);
        }
    }
}
