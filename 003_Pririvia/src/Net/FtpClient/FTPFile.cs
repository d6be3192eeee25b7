/*
 * Holds one FTP file entry's name in a read-write property.
 */
namespace Pririvia.Net.FtpClient
{
    public class FTPFile
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }


    }
}
