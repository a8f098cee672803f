<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="grReviewResultGroupLink" runat="server" Bind="ReviewResultGroupLinkCollection" DataKey="ReviewResult.Code" DeleteMethod="OnDeleteReviewResultGroupLink">
  <wx:GridColumn id="gcReviewResult" runat="server" Text="Review Result" Bind="ReviewResult.Code" Method="OnReviewResPopup" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="ReviewResult.Description" />
</wx:Grid>

