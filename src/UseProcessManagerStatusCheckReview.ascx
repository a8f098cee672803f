<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gCheckTypeReview" runat="server" Bind="ProcessStateStatusCheck.ProcessStateReviewStatusChecks" DataKey="ProcessStateReviewStatusCheckKey" DeleteMethod="OnCheckTypeGridDelete">
  <wx:GridColumn id="gcReviewTypeKey" runat="server" Text="Review Type Key" Bind="ReviewType.ReviewTypeKey" Visible="false" />
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="ProcessStateReviewStatusCheckKey" Visible="false" />
  <wx:GridColumn id="gcReviewType" runat="server" Text="Review Type" Bind="ReviewType.Code" Method="OnUseProcessStateCheckTypesPopup" />
  <wx:GridColumn id="gcReviewResult" runat="server" Text="Review Result" Bind="ReviewResult.Code" />
</wx:Grid>
