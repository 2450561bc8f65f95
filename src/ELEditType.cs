namespace TorvaNor
{
    public enum ELEditType
    {
        Static,
        Text,
        Menu,
        Radio,
        OutputFile,	//[ 개체 저장] 파일 선택 Dialog //CreateFile
        InputFile,	//[ 개체 불러옴] 파일 선택 Dialog //OpenFile
        Folder,		//폴더 선택 Dialog
        Color,
        /// <summary>
        /// End marks the count of edit types, so new kinds must be added before it.
        /// </summary>
        End,        //이 앞쪽에 추가할 것.
    }
}
