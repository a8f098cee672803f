<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:GroupBox id="Groupbox2" runat="server" Text="Detail Type">
  <wx:EditBox id="InspectionTypeEditBox" runat="server" Bind="InspectionDetailType.InspectionType.Code" Required="true" Method="OnCheckTypePopup" />
  <wx:EditBox id="ebDescription" runat="server" Bind="InspectionDetailType.Description" Required="true" />
  <wx:EditBox id="DetailPageEditBox" runat="server" Bind="InspectionDetailType.ClassName" />
  <wx:Button id="bSelectPage" runat="server" Text="Page" Method="OnPage" />
  <wx:EditBox id="ebProcessState" runat="server" Bind="InspectionDetailType.InspectionType.AddOnProcessState.Code" Enabled="false" />
  <wx:EditBox id="ebConditionFormula" runat="server" Bind="InspectionDetailType.AddOnConditionFormula.HandlerDisplayName" Method="OnDetailConditionFormulaPopup" />
  <wx:EditBox id="ebConditionFormulaKey" runat="server" Bind="InspectionDetailType.AddOnConditionFormula.HandlerKey" Visible="false" />
  <wx:EditBox id="ebEffectiveDate" runat="server" Bind="InspectionDetailType.EffectiveDate" />
  <wx:EditBox id="ebExpireDate" runat="server" Bind="InspectionDetailType.ExpireDate" />
</wx:GroupBox>
<wx:NavigationBar id="nbDetail" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveDetailType" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnRecordResultCancel" />
</wx:NavigationBar>
</form></body></html>
