namespace UploadIV
{
    /// <summary>
    /// Values handed from the start of the program to its forms.
    /// </summary>
    public class Trans_Generic
    {
        public static string serial_nbr = "";  //组件序列号
        public static string wks_id = "";      //工位号
    }
}
