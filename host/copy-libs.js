// Copies the front-end libraries from node_modules to wwwroot/libs, at the paths the bundles name.
const fs = require('fs');
const path = require('path');

const map = {
    'jquery/dist/jquery.min.js': 'jquery/',
    'bootstrap/dist/css/bootstrap.min.css': 'bootstrap/css/',
    'bootstrap/dist/js/bootstrap.bundle.min.js': 'bootstrap/js/',
    'datatables.net/js/dataTables.min.js': 'datatables.net/js/',
    'datatables.net-buttons/js/dataTables.buttons.min.js': 'datatables.net/js/',
    'datatables.net-buttons/js/buttons.colVis.min.js': 'datatables.net/js/',
    'datatables.net-buttons-bs5/js/buttons.bootstrap5.min.js': 'datatables.net/js/',
    'datatables.net-buttons-bs5/css/buttons.bootstrap5.min.css': 'datatables.net/css/',
    'datatables.net-bs5/js/dataTables.bootstrap5.min.js': 'datatables.net-bs5/js/',
    'datatables.net-bs5/css/dataTables.bootstrap5.min.css': 'datatables.net-bs5/css/',
    'select2/dist/js/select2.min.js': 'select2/js/',
    'select2/dist/css/select2.min.css': 'select2/css/',
    'moment/min/moment.min.js': 'moment/',
    'bootstrap-daterangepicker/daterangepicker.js': 'bootstrap-daterangepicker/',
    'bootstrap-daterangepicker/daterangepicker.css': 'bootstrap-daterangepicker/',
    '@fortawesome/fontawesome-free/css/all.min.css': '@fortawesome/fontawesome-free/css/',
    '@fortawesome/fontawesome-free/css/v4-shims.min.css': '@fortawesome/fontawesome-free/css/',
    '@fortawesome/fontawesome-free/webfonts': '@fortawesome/fontawesome-free/webfonts'
};

for (const [from, to] of Object.entries(map)) {
    const source = path.join(__dirname, 'node_modules', from);
    const target = path.join(__dirname, 'wwwroot', 'libs', to.endsWith('/') ? to + path.basename(from) : to);
    fs.mkdirSync(path.dirname(target), { recursive: true });
    fs.cpSync(source, target, { recursive: true });
}
