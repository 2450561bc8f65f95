using System.Collections.Generic;

namespace TorvaNor
{
    public interface IBase
    {
        /// <summary>
        /// Parent link used by fnUploadMessage; a root module has no parent to notify.
        /// </summary>
        IBase                miParent { get; set; }

        /// <summary>
        /// Children reached by fnSendMessage; only a getter, so changes go through fnAddChild and
        /// fnRemoveChild.
        /// </summary>
        List<IBase>          mlChild { get; }

        /// <summary>
        /// 자식 추가
        /// </summary>
        void fnAddChild(IBase leaf);

        /// <summary>
        /// 자식 제외
        /// </summary>
        void                 fnRemoveChild(IBase leaf);

        /// <summary>
        /// 모듈 메세지 전달
        /// </summary>
        /// <param name="strMsg">문자열 메세지</param>
        /// <param name="obj1">필요에 따라 작성</param>
        /// <param name="obj2">필요에 따라 작성</param>
        /// <param name="ob3">필요에 따라 작성</param>
        object               fnSendMessage(string strMsg, object obj1 = null, object obj2 = null, object ob3 = null);

        /// <summary>
        /// 부모에게 알림
        /// </summary>
        /// <param name="strMsg">문자열 메세지</param>
        /// <param name="obj1">필요에 따라 작성</param>
        /// <param name="obj2">필요에 따라 작성</param>
        /// <param name="ob3">필요에 따라 작성</param>
        object               fnUploadMessage(string strMsg, object obj1 = null, object obj2 = null, object ob3 = null);
    }
}
