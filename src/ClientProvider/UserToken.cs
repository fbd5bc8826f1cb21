using SimpleJSON;

namespace ClientProvider
{
    /// <summary>
    /// Token
    /// </summary>
    public class UserToken
    {
        #region 声明
        /// <summary>
        /// 读数据的位置
        /// </summary>
        int mOffset = 0;

        /// <summary>
        /// 数据的长度
        /// </summary>
        int mLength = 0;

        /// <summary>
        ///  是否有返回值数据
        /// </summary>
        bool mIsReturnRequired = false;

        /// <summary>
        /// 是否读取头
        /// </summary>
        bool mIsHead = true;
        #endregion

        #region 属性
        /// <summary>
        /// 头
        /// </summary>
        public bool IsHead
        {
            get { return mIsHead; }
            set { mIsHead = value; }
        }

        /// <summary>
        /// 读数据的位置
        /// </summary>
        public int Offset
        {
            get { return mOffset; }
        }

        /// <summary>
        /// 数据的长度
        /// </summary>
        public int Length
        {
            get { return mLength; }
            set { mLength = value; }
        }

        /// <summary>
        /// 是否有返回
        /// </summary>
        public bool IsReturnRequired
        {
            get { return mIsReturnRequired; }
            set { mIsReturnRequired = value; }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 重置位置
        /// </summary>
        public void Reset()
        {
            // Clears the read state to expect a new header; IsReturnRequired is left as it is.
            mIsHead = true;
            mOffset = 0;
            mLength = 0;
        }

        /// <summary>
        /// 重置缓冲区的偏移值
        /// </summary>
        public void ResetOffset()
        {
            // Moves only the read position back to the start; the header or body phase and the
            // length stay unchanged.
            mOffset = 0;
        }

        /// <summary>
        /// 调整偏移值
        /// </summary>
        public void OffsetBytes(int _count)
        {
            // Advances the position with no bounds check, so a caller must not pass a count that
            // moves it past Length or below zero.
            mOffset += _count;
        }

        #endregion
    }
}
