// The approval request list and the dialogs it opens: each dialog posts its inputs and files to its own page.
$(function () {
    var base = '/RequestsPortal/ApprovalRequest/', texts = approvalTexts, table = '#ApprovalRequestsTable';
    var colors = { 1: 'secondary', 2: 'success', 3: 'danger', 4: 'warning', 5: 'dark' };
    var esc = function (value) { return $('<div>').text(value == null ? '' : value).html(); };
    var badge = function (status) { return '<span class="badge bg-' + colors[status] + '">' + esc(texts.statuses[status]) + '</span>'; };
    var text = DataTable.render.text();

    $(table).DataTable({
        ajax: { url: base + 'Index?handler=List', dataSrc: '' },
        order: [[4, 'desc']],
        columns: [
            { data: 'patientName', render: text },
            { data: 'patientId', render: text },
            { data: 'referringPhysicianName', render: text },
            { data: 'insuranceProviderName', render: text },
            { data: 'requestDate', render: rp.formatDate },
            { data: 'status', render: badge },
            { data: 'expirationDate', render: rp.formatDate },
            { data: 'id', orderable: false, render: function (id) { return $('#ApprovalRequestActions').html().replace('__id__', id); } }
        ]
    });

    $(document).on('click', '[data-modal]', function (e) {
        e.preventDefault();
        var id = $(this).closest('[data-id]').data('id'), query = {};
        if (id) {
            query[$(this).data('arg') || 'ApprovalRequestId'] = id;
        }
        open($(this).data('modal'), query);
    });

    // Every input of the dialog body under its name (or id); the picked services as a list of id and name.
    function collect($dialog) {
        var data = new FormData();
        $dialog.find('.modal-body').find('input, select, textarea').each(function () {
            var key = this.name || this.id, prefix = $(this).data('prefix');
            if (this.type === 'file') {
                $.each(this.files, function (i, file) { data.append(key, file); });
            } else if (prefix) {
                $(this).find(':selected').each(function (i) {
                    data.append(prefix + '[' + i + '].ServiceId', this.value);
                    data.append(prefix + '[' + i + '].ServiceName', this.text);
                });
            } else if (key) {
                data.append(key, $(this).val());
            }
        });
        return data;
    }

    function open(page, query, onSaved) {
        var url = base + page;
        rp.openModal(url + '?' + $.param(query), function ($dialog, modal) {
            $dialog.find('select[multiple]').select2({ dropdownParent: $dialog.find('.modal'), width: '100%' });
            $dialog.find('.modal-footer .btn:not([data-bs-dismiss])').on('click', function () {
                rp.post(url, collect($dialog), $dialog, function () {
                    modal.hide();
                    rp.notify(texts.saved);
                    rp.reloadTable(table);
                    (onSaved || $.noop)();
                });
            });
            $dialog.on('change', '.ar-upload-zone input[type=file]', function () {
                var $zone = $(this).closest('.ar-upload-zone');
                $zone.find('#uploadedFilesContainer').html($.map(this.files, function (file) {
                    return '<div class="small"><i class="fa-regular fa-file me-1"></i>' + esc(file.name) + '</div>';
                }).join(''));
                $zone.find('#uploadedFilesList').toggle(this.files.length > 0);
            });
            (loaders[page] || $.noop)($dialog, url, query);
        });
    }

    var loaders = {
        ViewAuditLogModal: function ($dialog, url, query) {
            $.getJSON(url + '?handler=List&' + $.param(query), function (entries) {
                $dialog.find('#auditLogEmpty').toggle(!entries.length);
                $dialog.find('#auditLogTimeline').html($.map(entries, function (x) {
                    return '<div class="timeline-item timeline-item-' + colors[x.toStatus] + '"><div class="timeline-marker"><i class="fa fa-' +
                        (x.extensionId ? 'calendar-plus' : 'file-medical') + '"></i></div><div class="timeline-content"><div class="card">' +
                        '<div class="card-header d-flex justify-content-between"><span class="status-transition">' +
                        (x.fromStatus ? badge(x.fromStatus) + '<i class="fa fa-arrow-right"></i>' : '') + badge(x.toStatus) + '</span>' +
                        '<span class="timeline-date">' + rp.formatDate(x.creationTime) + '</span></div><div class="card-body"><span class="timeline-user">' +
                        esc(x.userName) + '</span> &middot; ' + esc(x.action) + (x.comment ? '<div class="mt-1">' + esc(x.comment) + '</div>' : '') +
                        '</div></div></div></div>';
                }).join(''));
            });
        },
        ManageExtensionsModal: function ($dialog, url, query) {
            var load = function () {
                $.getJSON(url + '?handler=List&' + $.param(query), function (list) {
                    $dialog.find('#extensionsEmpty').toggle(!list.extensions.length);
                    $dialog.find('#extensionsBody').html($.map(list.extensions, function (x) {
                        return '<tr><td>' + rp.formatDate(x.expirationDate) + '</td><td>' + esc(x.reason) + '</td><td>' + badge(x.status) + '</td><td>' +
                            esc(x.requestedBy) + '<div class="small text-muted">' + rp.formatDate(x.creationTime) + '</div></td><td>' +
                            $.map(list.actions[x.status], function (text, action) {
                                return '<button type="button" class="btn btn-outline-primary btn-sm me-1 mb-1" data-action="' + action + '" data-extension="' +
                                    x.id + '">' + esc(text) + '</button>';
                            }).join('') + '</td></tr>';
                    }).join(''));
                });
            };
            load();
            $dialog.on('click', '[data-action]', function () {
                open($(this).data('action') + 'ExtensionModal', { ApprovalRequestId: query.ApprovalRequestId, ExtensionId: $(this).data('extension') }, load);
            });
        },
        ViewDocumentsModal: function ($dialog, url, query) {
            $.each(['supporting', 'extension', 'approval', 'rejection'], function (i, kind) {
                var $tab = $dialog.find('#' + kind + 'Tab'), $input = $tab.find('input[type=file]'), $progress = $tab.find('[id$=UploadProgress]');
                var load = function () {
                    $.getJSON(url + '?handler=List&kind=' + kind + '&' + $.param(query), function (documents) {
                        $tab.find('[id$=DocumentsEmpty]').toggle(!documents.length);
                        $tab.find('tbody').html($.map(documents, function (x) {
                            return '<tr><td>' + esc(x.fileName) + '</td><td>' + rp.formatDate(x.creationTime) + '</td><td><a class="btn btn-sm btn-outline-primary" title="' +
                                esc(texts.download) + '" href="' + url + '?handler=Download&fileId=' + x.fileId + '&' + $.param(query) + '"><i class="fa fa-download"></i></a></td></tr>';
                        }).join(''));
                    });
                };
                load();
                $tab.find('.card-header .btn').on('click', function () { $input.trigger('click'); });
                $input.on('change', function () {
                    var data = new FormData(), input = this;
                    data.append('ApprovalRequestId', query.ApprovalRequestId);
                    data.append('kind', kind);
                    $.each(input.files, function (i, file) { data.append('files', file); });
                    $progress.show();
                    rp.post(url, data, $dialog, load).always(function () {
                        $progress.hide();
                        input.value = '';
                    });
                });
            });
        }
    };
});
