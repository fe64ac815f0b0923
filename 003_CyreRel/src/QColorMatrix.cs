using System;
using System.Drawing.Imaging;

namespace CyreRel
{
    /// <summary>
    /// A 5x5 colour matrix in the GDI+ row-vector form (colour = colour x matrix) that colour
    /// operations are multiplied into one after another; ToColorMatrix gives the result for
    /// ImageAttributes.SetColorMatrix.
    /// </summary>
    public class QColorMatrix
    {
        // Luminance weights that saturation keeps constant.
        private const float lumR = 0.3086f;
        private const float lumG = 0.6094f;
        private const float lumB = 0.0820f;

        private float[,] m = new float[5, 5];

        public QColorMatrix()
        {
            for (int i = 0; i < 5; i++)
                m[i, i] = 1f;
        }

        /// <summary>
        /// Turns every colour around the grey axis by the given angle in degrees, keeping its
        /// luminance: 120 turns pure red toward green.
        /// </summary>
        public void RotateHue(float phi)
        {
            double rad = phi * Math.PI / 180.0;
            float c = (float)Math.Cos(rad);
            float s = (float)Math.Sin(rad);
            float[,] hue = new float[5, 5];
            // Column-vector coefficients (out = a x in) of the SVG hueRotate filter, with its
            // luminance weights 0.213, 0.715, 0.072; written transposed for the row form.
            float[,] a =
            {
                { 0.213f + c * 0.787f - s * 0.213f, 0.715f - c * 0.715f - s * 0.715f, 0.072f - c * 0.072f + s * 0.928f },
                { 0.213f - c * 0.213f + s * 0.143f, 0.715f + c * 0.285f + s * 0.140f, 0.072f - c * 0.072f - s * 0.283f },
                { 0.213f - c * 0.213f - s * 0.787f, 0.715f - c * 0.715f + s * 0.715f, 0.072f + c * 0.928f + s * 0.072f }
            };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    hue[j, i] = a[i, j];
            hue[3, 3] = 1f;
            hue[4, 4] = 1f;
            Multiply(hue);
        }

        /// <summary>
        /// 0 gives grey, 1 leaves the colours, above 1 strengthens them.
        /// </summary>
        internal void Saturate(float saturation)
        {
            float rest = 1 - saturation;
            float[,] sat = new float[5, 5];
            sat[0, 0] = rest * lumR + saturation; sat[0, 1] = rest * lumR; sat[0, 2] = rest * lumR;
            sat[1, 0] = rest * lumG; sat[1, 1] = rest * lumG + saturation; sat[1, 2] = rest * lumG;
            sat[2, 0] = rest * lumB; sat[2, 1] = rest * lumB; sat[2, 2] = rest * lumB + saturation;
            sat[3, 3] = 1f;
            sat[4, 4] = 1f;
            Multiply(sat);
        }

        /// <summary>
        /// Scales red, green and blue by scale, then adds offset (1 is full intensity).
        /// </summary>
        internal void ScaleAndTranslate(float scale, float offset)
        {
            float[,] st = new float[5, 5];
            for (int i = 0; i < 3; i++)
            {
                st[i, i] = scale;
                st[4, i] = offset;
            }
            st[3, 3] = 1f;
            st[4, 4] = 1f;
            Multiply(st);
        }

        private void Multiply(float[,] next)
        {
            float[,] result = new float[5, 5];
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 5; j++)
                {
                    float sum = 0;
                    for (int k = 0; k < 5; k++)
                        sum += m[i, k] * next[k, j];
                    result[i, j] = sum;
                }
            m = result;
        }

        public ColorMatrix ToColorMatrix()
        {
            ColorMatrix cm = new ColorMatrix();
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 5; j++)
                    cm[i, j] = m[i, j];
            return cm;
        }
    }
}
