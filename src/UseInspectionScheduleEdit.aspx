<%@ Page Language="C#" Inherits="Welririx.CDR.UseInspectionScheduleEdit" %>
<html><body><form runat="server">
<wx:GroupBox id="GroupBox1" runat="server" Text="Schedule">
  <wx:EditBox id="ebInspectionType" runat="server" Bind="InspectionSchedule.InspectionType.Code" Required="true" Method="OnInspectionTypePopup" />
  <wx:EditBox id="ebAddOn" runat="server" Bind="InspectionSchedule.AddOnProcessState.Code" Method="OnProcessStatePopup" />
  <wx:EditBox id="ebCondFormula" runat="server" Bind="InspectionSchedule.AddOnConditionFormula.HandlerDisplayName" Method="OnConditionFormulaPopup" />
  <wx:EditBox id="ebEffective" runat="server" Bind="InspectionSchedule.EffectiveDate" />
  <wx:EditBox id="ebExpire" runat="server" Bind="InspectionSchedule.ExpireDate" />
  <wx:CheckBox id="cbAutoAssign" runat="server" Bind="InspectionSchedule.AutoAssign" />
  <wx:EditBox id="ebAssignTo" runat="server" Bind="InspectionSchedule.AssignTo" />
  <wx:CheckBox id="cbHold" runat="server" Bind="InspectionSchedule.Hold" />
  <wx:CheckBox id="cbAddAsHold" runat="server" Bind="InspectionSchedule.AddAsHold" />
</wx:GroupBox>
<wx:GroupBox id="gbRecurrence" runat="server" Text="Recurrence">
  <wx:UserControlContainer id="uccTimeSchedule" runat="server" />
</wx:GroupBox>
<wx:UserControlContainer id="UserControlContainer1" runat="server" />
<wx:GroupBox id="gbComments" runat="server" Text="Comments">
  <wx:HTMLComments id="htmlComments" runat="server" Bind="InspectionSchedule.Comments" />
</wx:GroupBox>
<wx:NavigationBar id="NavigationBar1" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveInspectionSchedule" />
  <wx:Button id="btnClose" runat="server" Text="Close" PredefinedType="Close" Method="OnCloseInspectionSchedule" />
</wx:NavigationBar>
</form></body></html>
