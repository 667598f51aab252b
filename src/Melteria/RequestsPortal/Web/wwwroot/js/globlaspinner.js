// Shows a busy indicator while any ajax request of the page is under way.
$(function () {
    var $spinner = $('<div class="rp-global-spinner"><div class="spinner-border text-primary" role="status"></div></div>').hide().appendTo('body');
    $(document).ajaxStart(function () { $spinner.show(); }).ajaxStop(function () { $spinner.hide(); });
});
