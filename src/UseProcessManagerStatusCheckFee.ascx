<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gCheckTypeFee" runat="server" Bind="ProcessStateStatusCheck.ProcessStateFeeStatusChecks" DataKey="ProcessStateFeeStatusCheckKey" DeleteMethod="OnCheckTypeGridDelete">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="ProcessStateFeeStatusCheckKey" Visible="false" />
  <wx:GridColumn id="gcFeeTypeKey" runat="server" Text="Fee Type Key" Bind="FeeType.FeeTypeKey" Visible="false" />
  <wx:GridColumn id="gcFeeCode" runat="server" Text="Fee Code" Bind="FeeType.FeeLibraryType.FeeCode" Method="OnFeeTypePopup" />
  <wx:GridColumn id="gcFeeType" runat="server" Text="Fee Type" Bind="FeeType.FeeLibraryType.FeeDescription" />
  <wx:GridColumn id="gcFeeStatus" runat="server" Text="Fee Status" Bind="FeeStatus" />
</wx:Grid>
