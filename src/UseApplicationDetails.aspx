<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationDetailsEditor" %>
<html><body><form runat="server">
<wx:GroupBox id="Groupbox2" runat="server" Text="Detail Type">
  <wx:EditBox id="ebDescription" runat="server" Bind="ApplicationDetailType.Description" Required="true" />
  <wx:EditBox id="ebOrderNo" runat="server" Bind="ApplicationDetailType.DisplayOrder" />
  <wx:CheckBox id="cbStartup" runat="server" Bind="ApplicationDetailType.IsShownInStartApplication" />
  <wx:EditBox id="ClassName" runat="server" Bind="ApplicationDetailType.ClassName" />
  <wx:Button id="bSelectPage" runat="server" Text="Page" Method="OnPage" />
  <wx:EditBox id="ebProcessState" runat="server" Bind="ApplicationDetailType.AddOnProcessState.Code" Method="ProcessStatePopup" />
  <wx:EditBox id="ebConditionFormula" runat="server" Bind="ApplicationDetailType.AddOnConditionFormula.HandlerDisplayName" Method="OnDetailConditionFormulaPopup" />
  <wx:EditBox id="ebConditionFormulaKey" runat="server" Bind="ApplicationDetailType.AddOnConditionFormula.HandlerKey" Visible="false" />
  <wx:EditBox id="ebEffectiveDate" runat="server" Bind="ApplicationDetailType.EffectiveDate" />
  <wx:EditBox id="ebExpireDate" runat="server" Bind="ApplicationDetailType.ExpireDate" />
</wx:GroupBox>
<wx:NavigationBar id="nbDetail" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveDetailType" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnRecordResultCancel" />
</wx:NavigationBar>
</form></body></html>
