// Shared by the setup UI and the web GUI pages.
function getJson(url) {
    return fetch(url).then(function (r) { return r.status === 204 ? null : r.json(); });
}

function esc(value) {
    var d = document.createElement('div');
    d.textContent = value === null || value === undefined ? '' : String(value);
    return d.innerHTML;
}

function rows(obj) {
    return Object.keys(obj).map(function (k) {
        var v = obj[k];
        return '<tr><th>' + esc(k) + '</th><td>' + esc(v !== null && typeof v === 'object' ? JSON.stringify(v) : v) + '</td></tr>';
    }).join('');
}
