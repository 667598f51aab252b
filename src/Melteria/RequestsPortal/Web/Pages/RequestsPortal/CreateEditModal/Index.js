// Create/edit request dialog: Save posts its inputs under the names of the page's RequestDto, with the
// chosen file; on success the dialog triggers "rp:saved".
(function () {
    var $dialog = $('#createModal').closest('.rp-modal-holder');
    var names = {
        Id: 'Id',
        title: 'RequestDto.Title',
        branchId: 'RequestDto.Branch.Id',
        priority: 'RequestDto.Priority',
        description: 'RequestDto.Description',
        requester: 'RequestDto.Requester.Id',
        requestType: 'RequestDto.RequestType',
        requestTypeHandler: 'RequestDto.Handlers[0].RequestId',
        handler: 'RequestDto.Handlers[0].HandlerId'
    };

    // The select-two selects become select2 controls when the dialog is shown, their lists drawn inside it.
    $dialog.find('#createModal').on('shown.bs.modal', function () {
        $dialog.find('select.select-two').select2({ dropdownParent: $(this), width: '100%' });
    });

    $dialog.find('#save').on('click', function () {
        var data = new FormData();
        $.each(names, function (id, name) {
            data.append(name, $dialog.find('#' + id).val() || '');
        });
        var file = $dialog.find('#fileInput')[0].files[0];
        if (file) {
            data.append('file', file);
        }
        rp.post('/RequestsPortal/CreateEditModal', data, $dialog, function () {
            $dialog.trigger('rp:saved');
        });
    });

    $dialog.find('#fileInput').on('change', function () {
        $dialog.find('.rp-new-file').remove();
        if (this.files[0]) {
            $('<tr class="rp-new-file"><td></td><td></td></tr>').appendTo($dialog.find('#documentsList'))
                .children().first().text(this.files[0].name);
        }
    });
})();

// Removes the stored attachment of the row from the request.
function deleteAttachmentInEdit(id, button) {
    var $row = $(button).closest('tr');
    rp.post('/RequestsPortal/CreateEditModal?handler=DeleteAttachment&id=' + id + '&fileId=' + $row.data('file-id'), {},
        $row.closest('.rp-modal-holder'), function () {
            $row.remove();
        });
}
