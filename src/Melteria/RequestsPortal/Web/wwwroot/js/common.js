// Shared helpers of the RequestsPortal pages: dialogs, posts and their errors, list reloads.
var rp = window.rp || (window.rp = {});

// Loads a dialog page into this page and shows it; onLoaded($dialog, modal) wires its buttons.
rp.openModal = function (url, onLoaded) {
    $.get(url).done(function (html) {
        var $holder = $('<div class="rp-modal-holder"></div>').html(html).appendTo('body');
        var element = $holder.find('.modal')[0];
        var modal = new bootstrap.Modal(element);
        element.addEventListener('hidden.bs.modal', function () {
            modal.dispose();
            $holder.remove();
        });
        if (onLoaded) {
            onLoaded($holder, modal);
        }
        modal.show();
    }).fail(function (xhr) {
        rp.notify(xhr.status === 403 ? 'You are not allowed to do this.' : 'The dialog could not be opened.', 'danger');
    });
};

// Posts a FormData or a plain object with the antiforgery token. A JSON answer with success false
// shows its errors in $dialog; success calls onSuccess(data).
rp.post = function (url, data, $dialog, onSuccess) {
    var isForm = data instanceof FormData;
    rp.clearErrors($dialog);
    return $.ajax({
        url: url,
        type: 'POST',
        data: data,
        processData: !isForm,
        contentType: isForm ? false : 'application/x-www-form-urlencoded; charset=UTF-8',
        headers: { RequestVerificationToken: $('input[name="__RequestVerificationToken"]').first().val() }
    }).done(function (result) {
        if (result && result.success === false) {
            rp.showErrors($dialog, result.errors);
        } else if (onSuccess) {
            onSuccess(result && result.data);
        }
    }).fail(function (xhr) {
        rp.showErrors($dialog, { general: [xhr.status === 403 ? 'You are not allowed to do this.' : 'The request failed.'] });
    });
};

rp.clearErrors = function ($dialog) {
    $dialog.find('[id$="Error"], [data-valmsg-for]').text('');
    $dialog.find('.rp-general-error').remove();
};

// Each error goes under the element "<key>Error" (the last part of a dotted key) or the validation
// message of the key; the others on top.
rp.showErrors = function ($dialog, errors) {
    $.each(errors || {}, function (key, value) {
        var messages = $.isArray(value) ? value : $.map((value && value.errors) || [], function (e) { return e.errorMessage; });
        if (!messages.length) {
            return;
        }
        var $target = $dialog.find('#' + key.split('.').pop() + 'Error, [data-valmsg-for="' + key + '"]');
        if ($target.length) {
            $target.text(messages.join(' '));
        } else {
            $dialog.find('.modal-body').first().prepend($('<div class="alert alert-danger rp-general-error"></div>').text(messages.join(' ')));
        }
    });
};

rp.notify = function (message, kind) {
    var $alert = $('<div class="alert rp-toast"></div>').addClass('alert-' + (kind || 'success')).text(message).appendTo('body');
    setTimeout(function () { $alert.remove(); }, 4000);
};

rp.reloadTable = function (selector) {
    $(selector).DataTable().ajax.reload(null, false);
};

rp.formatDate = function (value) {
    return value ? moment(value).format('YYYY-MM-DD HH:mm') : '';
};
