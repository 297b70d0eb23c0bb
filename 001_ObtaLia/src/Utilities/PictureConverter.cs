using System;
using System.Drawing;
using System.Windows.Forms;
using stdole;

namespace ObtaLia.Utilities
{
    /// <summary>
    /// Converts an Image to an IPictureDisp. 
    /// The PictureConverter class inherits from the AxHost class, which allows access to some protected methods.
    /// </summary>
    internal class PictureConverter : AxHost
    {
        /// <summary>
        /// AxHost's constructor needs a class id string, so a new GUID is generated for each
        /// instance.
        /// </summary>
        public PictureConverter() : base(Guid.NewGuid().ToString()) { }

        public IPictureDisp ImageToPictureDisp(Image image)
        {
            return (IPictureDisp)GetIPictureDispFromPicture(image);
        }
    }
}
