/*
 * Collects string constants used as message, command, configuration-node and attribute keys, so
 * code sharing a key refers to one definition instead of repeating a literal. The value is what
 * gets stored or compared, not the field name, and several values differ from their names, so a
 * literal written elsewhere must match the value. Because these are const fields, C# copies each
 * value into every assembly that reads it at compile time, so changing one means rebuilding those
 * callers too. User reads UI_Role from here as the attribute that holds an account's role.
 */
using System;
using System.Threading.Tasks;

namespace TorvaNor
{
    public class MsgDefine
    {
        /// <summary>
        /// These two equal the text bool.ToString() produces for true and false, so a flag stored
        /// as text can be compared against them.
        /// </summary>
        public const string True = "True";
        public const string False = "False";
        public const string Msg_CreateProject = "Msg_CreateProject";
        public const string Msg_LoadProject = "Msg_LoadProject";
        public const string Msg_SaveProject = "Msg_SaveProject";
        /// <summary>
        /// From here on some values drop the prefix their names carry: Msg_Descript stores
        /// Descript, and Msg_SaveToFile, Msg_SaveCfgData and Msg_BackupData store bare words, so
        /// searching by value needs the shorter text.
        /// </summary>
        public const string Msg_Descript = "Descript";
        public const string Msg_ChangeLanguage = "Msg_ChangeLanguage";
        public const string Msg_Stop = "Msg_Stop";
        public const string Msg_SaveToFile = "SaveToFile";
        public const string Msg_SaveCfgData = "SaveCfgData";
        public const string Msg_BackupData = "BackupData";
        public const string Msg_Exit = "Msg_Exit";
        public const string Msg_Hotkey_Save = "Msg_Hotkey_Save";
        public const string Msg_ShowOnTray = "Msg_ShowOnTray";

        public const string Ext_Define = "Ext_Define";
        public const string Ext_Used = "Used";
        public const string Ext_Version = "Version";
        public const string Ext_Date = "Date";



        public const string Fun_GetTypes = "Fun_GetTypes";
        public const string Fun_GetNames = "Fun_GetNames";
        public const string Fun_GetCfgByName = "Fun_GetCfgByName";
        public const string Fun_GetInterfaceByName = "Fun_GetInterfaceByName";

        public const string Dev_GetForms = "Dev_GetForms";

        /// <summary>
        /// Task_Define and Task_Group store TaskDefine and TaskGroup without the underscore, and
        /// Task_StartUp stores StartUp, so these values do not match their field names.
        /// </summary>
        public const string Task_Define = "TaskDefine";
        public const string Task_Welcome = "Task_Welcome";
        public const string Task_StartUp = "StartUp";
        public const string Task_Main = "Task_Main";
        public const string Task_Group = "TaskGroup";
        public const string Task_Task = "Task";
        public const string Task_TaskType = "Task_TaskType";
        /// <summary>
        /// The task-type values are the plain words Init, Normal and Monitor, and as strings they
        /// are case-sensitive, so Init and init differ.
        /// </summary>
        public const string Task_TaskType_Init = "Init";
        public const string Task_TaskType_Normal = "Normal";
        public const string Task_TaskType_Monitor = "Monitor";


        public const string Task_Step = "Step";
        //----------------------------------------------
        public const string Task_InsertGroup = "Task_InsertGroup";
        public const string Task_InsertTask = "Task_InsertTask";
        public const string Task_InsertStep = "Task_InsertStep";
        /// <summary>
        /// StepFun, StepPass and StepFail are stored without the Task_ prefix, unlike the three
        /// insert keys above them.
        /// </summary>
        public const string Task_StepFun = "StepFun";
        public const string Task_StepPass = "StepPass";
        public const string Task_StepFail = "StepFail";
        //----------------------------------------------
        public const string Task_State = "Task_State";
        public const string Task_StateNormal = "Task_StateNormal";
        public const string Task_StateRunning = "Task_StateRunning";
        public const string Task_StateError = "Task_StateError";
        //----------------------------------------------
        public const string Task_GetRunConfig = "Task_GetRunTask";
        public const string Task_UpdateConfig = "Task_UpdateConfig";
        public const string Task_RunInit = "Task_RunInit";
        public const string Task_CallByName = "Task_CallByName";
        public const string Task_CallByCfg = "Task_CallByCfg";
        public const string Task_RunByName = "Task_RunByName";
        public const string Task_StopByName = "Task_StopByName";
        public const string Task_RunByView = "Task_RunByView";
        public const string Task_PauseAll = "Task_PauseAll";
        public const string Task_ResumeAll = "Task_ResumeAll";
        public const string Task_CheckState = "Task_CheckState";
        public const string Task_SetStepPause = "Task_SetStepPause";
        public const string Task_EditorSelect = "Task_EditorSelect";
        public const string Task_SetNextStep = "Task_SetNextStep";
        public const string Task_RunLua = "Task_RunLua";
        //----------------------------------------------

        public const string UI_Timer_Update = "UI_Timer_Update";
        //Views节点
        public const string UI_InsertUI = "InsertUI";
        public const string UI_ShowConfig = "UI_ShowConfig";
        public const string UI_UpdateUI = "UI_UpdateUI";
        /// <summary>
        /// UI_Define stores Views, and UI_Main, UI_Welcome, UI_Popup and UI_SubViews are also bare
        /// words with no UI_ prefix.
        /// </summary>
        public const string UI_Define = "Views";
        public const string UI_Main = "Main";
        public const string UI_Welcome = "Welcome";
        /// <summary>
        /// This value is non-ASCII text, so any file or comparison that holds it must keep a
        /// Unicode-capable encoding for a match to succeed.
        /// </summary>
        public const string UI_PopupCfg = "弹框配置";
        public const string UI_Popup = "Popup";
        public const string UI_SubViews = "SubViews";
        public const string UI_GetControlType = "UI_GetControlType";
        public const string UI_CreateUiByCfg = "UI_CreateUiByCfg";


        //Views属性
        public const string UI_Role = "Role";
        public const string UI_MultLanguage = "MultLanguage";
        public const string UI_AutoRefresh = "UI_AutoRefresh";
        //控件共有属性
        public const string UI_ReadOnly = "ReadOnly";
        public const string UI_FontSize = "FontSize";
        /// <summary>
        /// UI_BackClr and UI_TextClr store the full words BackColor and TextColor, while UI_ForeClr
        /// stores the short form ForeClr.
        /// </summary>
        public const string UI_BackClr = "BackColor";
        public const string UI_TextClr = "TextColor";
        public const string UI_ForeClr = "ForeClr";
        public const string UI_TextAlign = "TextAlign";
        public const string UI_ImagePath = "ImagePath";
        public const string UI_ImgEnable = "ImgEnable";
        public const string UI_ImgDisable = "ImgDisable";
        public const string UI_Stretch = "Stretch";
        public const string UI_ClickedCmd = "ClickedCmd";
        //控件特殊属性
        public const string UI_Vertical = "Vertical";
        public const string UI_Horizon = "Horizon";
        public const string UI_Split = "Split";
        public const string UI_Margin = "Margin";
        public const string UI_GroupBox = "GroupBox";
        public const string UI_CheckBox = "CheckBox";
        /// <summary>
        /// The value is spelled Transparant, and stored data and callers must use that exact
        /// spelling to match.
        /// </summary>
        public const string UI_Transparant = "Transparant";
        public const string UI_Angle = "Angle";
        /// <summary>
        /// The value is ShowTab although the field is named UI_HideTab, so anything matching on the
        /// value looks for ShowTab.
        /// </summary>
        public const string UI_HideTab = "ShowTab";
        public const string UI_LinkVar = "LinkVar";
        public const string UI_LinkView = "LinkView";
        public const string UI_EnableParent = "EnableParent";
        public const string UI_DialogResult = "DialogResult";
        //Chart共有属性
        public const string UI_ChartLegend = "Legend";
        public const string UI_ChartAxisX = "AxisX";
        public const string UI_ChartAxisY = "AxisY";





        /// <summary>
        /// The UI_ command keys mix forms: TextShow, TextAdd and TextClear are bare, while the
        /// others keep the UI_ prefix in their values.
        /// </summary>
        public const string UI_Views = "UI_Views";
        public const string UI_TextShow = "TextShow";
        public const string UI_TextAdd = "TextAdd";
        public const string UI_TextClear = "TextClear";
        public const string UI_ViewEnable = "UI_ViewEnable";
        public const string UI_ViewShow = "UI_ViewShow";
        public const string UI_SetImage = "UI_SetImage";
        public const string UI_SetBkColor = "UI_SetBkColor";
        public const string UI_SwitchPage = "UI_SwitchPage";

        public const string Ctrl_InsertText = "Ctrl_InsertText";
        public const string Ctrl_ClearText = "Ctrl_ClearText";
        public const string Ctrl_SetText = "Ctrl_SetText";



        /// <summary>
        /// These edit and content-type keys, the right-click keys from RClickBegin on, and
        /// Msg_Cfg_PropertType store values without their field-name prefixes.
        /// </summary>
        public const string Msg_TL_NameEditType = "NameEditType";
        public const string Msg_TL_ValueEditType = "ValueEditType";
        public const string Msg_TL_DescEditType = "DescEditType";
        public const string Msg_TL_NameContentType = "NameContentType";
        public const string Msg_TL_ValueContentType = "ValueContentType";
        public const string Msg_TL_DescContentType = "DescContentType";

        public const string Msg_TL_EventEditBegin = "Msg_TL_EventEditBegin";
        public const string Msg_TL_EventEditEnd = "Msg_TL_EventEditEnd";
        public const string Msg_TL_RClickBegin = "RClickBegin";
        public const string Msg_TL_RClickMenu = "RClickMenu";
        public const string Msg_TL_RClickNew = "RClickNew";
        public const string Msg_TL_RClickRun = "RClickRun";
        public const string Msg_TL_RClickStop = "RClickStop";
        public const string Msg_TL_RClickNewItems = "RClickNewItems";
        public const string Msg_Cfg_PropertType = "PropertType";


        public const string Var_MenuType1D = "Var_MenuType1D";
        public const string Var_MenuType2D = "Var_MenuType2D";
        public const string Var_MenuTypeVar = "Var_MenuTypeVar";

        /// <summary>
        /// Var_Define1D, Var_Define2D, Var_Define2DItem, Var_Def2DColumns and Var_Def2DRows store
        /// short words such as 1D and Rows, while the other Var_ keys store their full field names.
        /// </summary>
        public const string Var_Define = "Var_Define";
        public const string Var_Define1D = "1D";
        public const string Var_Define2D = "2D";
        public const string Var_Def1DGroup = "Var_Def1DGroup";
        public const string Var_Def1DItem = "Var_Def1DItem";
        public const string Var_Define2DItem = "2DItem";
        public const string Var_Def2DColumns = "Columns";
        public const string Var_Def2DRows = "Rows";

        public const string Var_GetVarByName = "Var_GetVarByName";
        public const string Var_Get2DByName = "Var_Get2DByName";
        public const string Var_Get1DByName = "Var_Get1DByName";

        public const string Var_Get2DByRowName = "Var_Get2DByRowName";
        /// <summary>
        /// The value Var_Set1DCfgValue carries 1D, which the field name Var_SetCfgValue lacks.
        /// </summary>
        public const string Var_SetCfgValue = "Var_Set1DCfgValue";
        public const string Var_GetDefine2D = "Var_GetDefine2D";


    }
}
