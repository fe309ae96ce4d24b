namespace EvlaZo.ViewModel.Model
{
    /// <summary>
    /// Holds a source file path and its encryption state, both as plain strings.
    /// </summary>
    public class FileEncryptModel
    {
        /// <summary>
        /// 源文件
        /// </summary>
        public string Encrypt_File { get; set; }
        /// <summary>
        /// 加密状态
        /// </summary>
        public string Encrypt_State { get; set; }
    }

}
