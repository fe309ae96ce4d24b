namespace EvlaZo.ViewModel.Model
{
    /// <summary>
    /// Holds a file path and its decryption state, both as plain strings.
    /// </summary>
    public class FileDecryptModel
    {
        /// <summary>
        /// 要解密的文件
        /// </summary>
        public string Decrypt_File { get; set; }
        /// <summary>
        /// 解密状态
        /// </summary>
        public string Decrypt_State { get; set; }

    }

}
