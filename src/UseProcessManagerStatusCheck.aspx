<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:GroupBox id="gbStatusCheck" runat="server" Text="Status Check">
  <wx:DropDownBox id="ddbStatusChecks" runat="server" Bind="ProcessStateStatusCheck.CheckType" Method="OnStatusCheckOptionSelect">
    <wx:DropDownItem id="itemNoCheckType" runat="server" Text="No Check Type" Value="NoCheckType" />
    <wx:DropDownItem id="itemConditionApproval" runat="server" Text="Condition Approval" Value="ConditionApproval" />
    <wx:DropDownItem id="itemConditionUnapproved" runat="server" Text="Condition Unapproved" Value="ConditionUnapproved" />
    <wx:DropDownItem id="itemCondition" runat="server" Text="Condition" Value="Condition" />
    <wx:DropDownItem id="itemFee" runat="server" Text="Fee" Value="Fee" />
    <wx:DropDownItem id="itemInspection" runat="server" Text="Inspection" Value="Inspection" />
    <wx:DropDownItem id="itemReview" runat="server" Text="Review" Value="Review" />
    <wx:DropDownItem id="itemLicense" runat="server" Text="License" Value="License" />
    <wx:DropDownItem id="itemApplicationCase" runat="server" Text="Application Case" Value="ApplicationCase" />
    <wx:DropDownItem id="itemFormula" runat="server" Text="Formula" Value="Formula" />
    <wx:DropDownItem id="itemRule" runat="server" Text="Rule" Value="Rule" />
  </wx:DropDownBox>
  <wx:EditBox id="ebUseCheckFormula" runat="server" Bind="ProcessStateStatusCheck.CheckFormula.HandlerDisplayName" Method="OnNextStateFormulaPopup" />
</wx:GroupBox>
<wx:UserControlContainer id="uccCheckTypeGridSwap" runat="server" />
<wx:NavigationBar id="nbUseProcessStateStatusCheck" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnProcessStateStatusCheckSave" />
  <wx:Button id="btnClose" runat="server" Text="Close" PredefinedType="Close" Method="OnStatusCheckClose" />
</wx:NavigationBar>
</form></body></html>
